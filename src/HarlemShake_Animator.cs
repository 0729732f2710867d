/*
 * Plays several animation clips at once on this object's Animation component, each limited to its
 * own part of the hierarchy. Awake binds each clip to its mixing transform and a layer, and Start
 * then cross-fades every clip in and sets its speed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationPartProperties
{
	public Transform mixingTransform;
	public AnimationClip mixingAnimation;
	public float speed;
}

public class HarlemShake_Animator : MonoBehaviour {
	
	public List<AnimationPartProperties> animations; 
	
	void Awake()
	{
		foreach( AnimationPartProperties animationProperty in animations )
		{
			transform.animation[animationProperty.mixingAnimation.name].AddMixingTransform( animationProperty.mixingTransform );
			// Layers follow list order starting at 1, so the third entry plays on layer 3.
			transform.animation[animationProperty.mixingAnimation.name].layer = animations.IndexOf(animationProperty) + 1;
		}
	}
	
	void Start()
	{
		foreach( AnimationPartProperties animationProperty in animations )
		{
			transform.animation.CrossFade( animationProperty.mixingAnimation.name );
			transform.animation[animationProperty.mixingAnimation.name].speed = animationProperty.speed;
		}
	}
		
}
