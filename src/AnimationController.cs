/*
 * Keeps a static list of animations and advances each one on every Update call. Remove only queues
 * an animation, and the queue is emptied after the loop, so an animation can remove itself during
 * its own update.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationController{

	private static List<ObjectAnimation> animations = new List<ObjectAnimation>();
	private static List<ObjectAnimation> animationsToRemove = new List<ObjectAnimation>();

	public AnimationController(){}
	public static void Create(){
		animations = new List<ObjectAnimation>();
	}

	public static void Add(ObjectAnimation objectAnimation){
		animations.Add(objectAnimation);
	}
	public static void Remove(ObjectAnimation objectAnimation){
		animationsToRemove.Add(objectAnimation);
	}

	public static void Update(float deltaTime){
		for(int i = animations.Count - 1; i >= 0; i--){
			animations[i].Update(deltaTime);
		}
		foreach(ObjectAnimation anim in animationsToRemove){
			animations.Remove(anim);
		}
		animationsToRemove.Clear();
	}
}
