/*
 * Loops the mesh's idle animation, cross-fading into idle2 for 3 seconds and idle3 for 2 seconds
 * after random waits. enabled is checked only at the top of each cycle.
 */
using UnityEngine;
using System.Collections;

public class MainMenu_Animator : MonoBehaviour {
	
	public Transform MeshTransform;
	
	void Start()
	{
		StartCoroutine(SetIdleState());
	}
		
	IEnumerator SetIdleState()
	{		
		while(enabled)
		{
			MeshTransform.animation.CrossFade("idle");

			// Random.value lies in 0..1, so 0.4 gives a 7-second wait.
			yield return new WaitForSeconds(5 + 5*UnityEngine.Random.value);
			MeshTransform.animation.CrossFade("idle2");
			yield return new WaitForSeconds(3);
			MeshTransform.animation.CrossFade("idle");

			yield return new WaitForSeconds(5 + 5*UnityEngine.Random.value);
			MeshTransform.animation.CrossFade("idle3");
			yield return new WaitForSeconds(2);
			MeshTransform.animation.CrossFade("idle");
		}
	}
}
