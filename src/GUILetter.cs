/*
 * A letter tile drawn from a pooled game object. Its material shows one cell of an 8x8 font atlas
 * for the current language, and its type picks which atlas texture is used. Setting letter moves
 * the texture offset to that letter's cell. Setting coolness replaces a set of arrow images, which
 * Update places around the tile and swings in and out. Tiles register with GUIController when
 * created, and Destroy undoes that and releases the arrows, the animation and the pooled object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GUILetter: GUIButton, IUpdatable
{
	#region CoolLetterEffect
	/// <summary>
	/// Resting distance, in meters, from the tile centre to each arrow; the sine term in Update
	/// adds up to plus or minus coolLetterEffectFlyRadius, so an arrow moves between 1.2 and 1.8.
	/// </summary>
	const float coolLetterEffectRadius = 1.5f; 
	const float coolLetterEffectFlyRadius = 0.3f;
	/// <summary>
	/// Both components of a unit diagonal vector, so the four diagonal arrows sit at the same
	/// distance as the axis-aligned ones.
	/// </summary>
	const float cosPiDiv4 = 0.70710677f;
	/// <summary>
	/// Null whenever no arrows exist; the coolness setter, Update and Destroy all test for null
	/// rather than for an empty list.
	/// </summary>
	List<GUIImage> coolLetterEffect;
	/// <summary>
	/// Start time of the sine swing, so each new set of arrows begins its motion at phase zero.
	/// </summary>
	float coolLetterEffectCreationTime;
	int _neighboursDestroyed = 0;
	#endregion

	public GUILetter(bool make = true):base(false)
	{
		// With make false, nothing is created or registered, and the caller must set up gameObject
		// itself.
		if (!make) return ; 

		coolLetterEffect = null;
		gameObject = GamePullController.CreateLetter();
		animation = new ObjectAnimation(gameObject, false);
		type = Type.Standart;
		
		SetTexture();
		
		GUIController.Add(gameObject, this);
	}
	public GUILetter(Type _type):base(false)
	{
		coolLetterEffect = null;
		gameObject = GamePullController.CreateLetter();
		animation = new ObjectAnimation(gameObject, false);
		type = _type;
		
		SetTexture();
		
		GUIController.Add(gameObject, this);
	}
	/// <summary>
	/// Layout constructor: it places the tile by any of the four optional edges and its pixel size,
	/// and takes the texture by name instead of by type. gameObject is created before letter is
	/// assigned, because the letter setter writes to the object's material.
	/// </summary>
	public GUILetter(string _texture, float? leftPos, float? topPos, float? rightPos, float? botPos, float widthInPixels, float heightInPixels, float _layer = 0, bool _useScale = false, string _letter = "Z"):base(true)
	{
		coolLetterEffect = null;
		gameObject = GamePullController.CreateLetter();

		layer = _layer;
		
		useScale = _useScale;
		
		textureName = _texture;
		sizeInPixels = new Vector2(widthInPixels, heightInPixels);
		
		if (leftPos != null)
			left = leftPos;
		if (topPos != null)
			top = topPos;
		if (rightPos != null)
			right = rightPos;
		if (botPos != null)
			bottom = botPos;
		
		letter = _letter;

		GUIController.Add(gameObject, this);
	}
	/// <summary>
	/// Shield letters show their remaining strength: 0 destroyed gives "shield3", 1 gives
	/// "shield2", and 2 or more stay at "shield1" because of the Max with 1.
	/// </summary>
	public int neighboursDestroyed
	{
		get
		{
			return _neighboursDestroyed;
		}
		set
		{	
			_neighboursDestroyed = value;
			if (letter.Contains("shield"))
				letter  = "shield" + (Mathf.Max(3 - _neighboursDestroyed, 1));
		}
	}

	/// <summary>
	/// Each of these properties loads the atlas again on every read, so a change to
	/// Settings.language takes effect at the next SetTexture.
	/// </summary>
	public static Texture standartTexture
	{
		get
		{
			return (Texture)ResourcesController.Load("Textures/Font" + Settings.language + "Normal");
		}
	}
	public static Texture selectedTexture
	{
		get
		{
			return (Texture)ResourcesController.Load("Textures/Font" + Settings.language + "Selected");
		}
	}
	public static Texture iceTexture
	{
		get
		{
			return (Texture)ResourcesController.Load("Textures/Font" + Settings.language + "Ice");
		}
	}
	public static Texture legendTexture
	{
		get
		{
			return (Texture)ResourcesController.Load("Textures/Font" + Settings.language + "Legend");
		}
	}
	public enum Type
	{
		Standart,
		Ice,
		Legend
	};
	
	/// <summary>
	/// Must run after gameObject exists; the type constructors call it once, and it must be called
	/// again if type is changed later.
	/// </summary>
	public void SetTexture()
	{
		switch (type )
		{
			case Type.Standart:texture = standartTexture;break;
			case Type.Ice:texture = iceTexture;break;
			case Type.Legend:texture = legendTexture;break;
		}
	}
	public Type type;

	public int _coolness;

	
	

	/// <summary>
	/// Any earlier arrows are removed first, so only values 4 to 7 leave arrows: 4 gives 2, 5 gives
	/// 4, and 6 or 7 give 8. Any other value clears them.
	/// </summary>
	public int coolness
	{
		get
		{
			return _coolness;
		}
		set
		{
			_coolness = value;
			if (coolLetterEffect != null)
				RemoveCoolEffect();
			switch (_coolness)
			{
			case 4:CreateCoolEffect(2);break;
			case 5:CreateCoolEffect(4);break;
			case 6:CreateCoolEffect(8);break;
			case 7:CreateCoolEffect(8);break;
			}
		}
	}

	/// <summary>
	/// Each arrow is layered 0.01 above the last one and above the tile. Its rotation is read from
	/// Settings.coolLetterEffectsRotations by index, so that table needs at least howMuch entries.
	/// Arrows are only positioned by the next Update.
	/// </summary>
	public void CreateCoolEffect(int howMuch)
	{
		coolLetterEffectCreationTime = UpdateController.timeSinceLevelLoad;
		coolLetterEffect = new List<GUIImage>();
		for (int i=0; i<howMuch; i++)
		{
			coolLetterEffect.Add(new GUIImage("Textures/Interface/Gameplay/CoolLetterArrow", layer + 0.01f*(i+1), new Vector2(-1000, -1000), new Vector2(-1, -1), false));
			coolLetterEffect[i].rotation = Settings.coolLetterEffectsRotations[i];
		}
	}
	public void RemoveCoolEffect()
	{
		if (coolLetterEffect == null) return;
		foreach (GUIImage coolEffect in coolLetterEffect)
		{
			coolEffect.Destroy();
		}
		coolLetterEffect = null;
	}

	/// <summary>
	/// Maps the world x and z to a 2D position; on set, y is fixed to the GUI layer depth plus this
	/// tile's layer offset.
	/// </summary>
	public Vector2 positionInMeters {
		get {
			return new Vector2(gameObject.transform.position.x, gameObject.transform.position.z);
		}
		set {
			gameObject.transform.position = new Vector3( value.x,
			                                             GUIController.layer + layer,
			                                             value.y);
		}
	}


	void SetLetter(string letter)
	{
		List<string> letters = LanguageController.LanguageGameLetters(Settings.language);
		int index = letters.FindIndex(delegate(string obj){return obj == letter;});
		// The atlas has 8 cells per row, and the rows run from the top, hence 7 - row. For
		// example, index 10 is column 2, row 1, which gives the offset (0.25, 0.75).
		gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.125f*(index%8), 0.125f*(7 - index/8)));
	}
	string _letter;
	public string letter
	{
		get
		{
			return _letter;
		}
		set
		{
			_letter = value;
			SetLetter(_letter);
		}
	}
	
	/// <summary>
	/// Arrows are removed before the pooled object is handed back, and gameObject is cleared, so
	/// this tile must not be used afterwards.
	/// </summary>
	public override void Destroy()
	{
		RemoveCoolEffect();
		GamePullController.DestroyLetter(gameObject);
		if (animation != null)
			animation.Destroy();
		GUIController.Remove(gameObject, this);
		gameObject = null;
	}




	/// <summary>
	/// Arrow i goes in a fixed direction: 0 left, 1 right, 2 up, 3 down, and 4 to 7 the diagonals.
	/// Its distance is 1.5 + 0.3*sin(2.2*elapsed), so with 2 arrows only the left and right ones
	/// are placed.
	/// </summary>
	public void Update(float deltaTime)
	{
		if (coolLetterEffect != null)
		{
			if (coolLetterEffect.Count > 0)
				coolLetterEffect[0].positionInMeters = positionInMeters 
					+ coolLetterEffectRadius*(new Vector2(-1, 0))
					+ coolLetterEffectFlyRadius * (Mathf.Sin((UpdateController.timeSinceLevelLoad - coolLetterEffectCreationTime)*2.2f)) * (new Vector2(-1,0));

			if (coolLetterEffect.Count > 1)
				coolLetterEffect[1].positionInMeters = positionInMeters 
					+ coolLetterEffectRadius*(new Vector2(1, 0))
						+ coolLetterEffectFlyRadius * (Mathf.Sin((UpdateController.timeSinceLevelLoad - coolLetterEffectCreationTime)*2.2f)) * (new Vector2(1,0));

			if (coolLetterEffect.Count > 2)
				coolLetterEffect[2].positionInMeters = positionInMeters 
					+ coolLetterEffectRadius*(new Vector2(0, 1))
						+ coolLetterEffectFlyRadius * (Mathf.Sin((UpdateController.timeSinceLevelLoad - coolLetterEffectCreationTime)*2.2f)) * (new Vector2(0,1));

			if (coolLetterEffect.Count > 3)
				coolLetterEffect[3].positionInMeters = positionInMeters 
					+ coolLetterEffectRadius*(new Vector2(0, -1))
						+ coolLetterEffectFlyRadius * (Mathf.Sin((UpdateController.timeSinceLevelLoad - coolLetterEffectCreationTime)*2.2f)) * (new Vector2(0,-1));

			if (coolLetterEffect.Count > 4)
				coolLetterEffect[4].positionInMeters = positionInMeters 
					+ coolLetterEffectRadius*(new Vector2(-cosPiDiv4, cosPiDiv4))
						+ coolLetterEffectFlyRadius * (Mathf.Sin((UpdateController.timeSinceLevelLoad- coolLetterEffectCreationTime)*2.2f)) * (new Vector2(-cosPiDiv4, cosPiDiv4));
			
			if (coolLetterEffect.Count > 5)
				coolLetterEffect[5].positionInMeters = positionInMeters 
					+ coolLetterEffectRadius*(new Vector2(cosPiDiv4, cosPiDiv4))
						+ coolLetterEffectFlyRadius * (Mathf.Sin((UpdateController.timeSinceLevelLoad - coolLetterEffectCreationTime)*2.2f)) * (new Vector2(cosPiDiv4,cosPiDiv4));
			
			if (coolLetterEffect.Count > 6)
				coolLetterEffect[6].positionInMeters = positionInMeters 
					+ coolLetterEffectRadius*(new Vector2(cosPiDiv4, -cosPiDiv4))
						+ coolLetterEffectFlyRadius * (Mathf.Sin((UpdateController.timeSinceLevelLoad - coolLetterEffectCreationTime)*2.2f)) * (new Vector2(cosPiDiv4, -cosPiDiv4));
			
			if (coolLetterEffect.Count > 7)
				coolLetterEffect[7].positionInMeters = positionInMeters 
					+ coolLetterEffectRadius*(new Vector2(-cosPiDiv4, -cosPiDiv4))
						+ coolLetterEffectFlyRadius * (Mathf.Sin((UpdateController.timeSinceLevelLoad - coolLetterEffectCreationTime)*2.2f)) * (new Vector2(-cosPiDiv4, -cosPiDiv4));
		}
	}
}
