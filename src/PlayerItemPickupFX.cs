using UnityEngine;

public class PlayerItemPickupFX : MonoBehaviour {

	public GameObject PickupRing;
	
	private float timer;
	public float animationTime = 0.5f;
	
	
	private void Awake()
	{
		// Subscribes to a static event, so OnDestroy must unsubscribe or the handler outlives this
		// object.
		AmmoPackPickup.onAmmoPickup += this.OnPickup;
	}
	
	private void OnDestroy()
	{
		AmmoPackPickup.onAmmoPickup -= this.OnPickup;
	}
	
	private void Start()
	{
		PickupRing.SetActiveRecursively(false);
		timer = 0;
	}
	
	private void Update()
	{
		// Hides the ring once it has been active longer than animationTime seconds. The timer
		// restarts from zero for the next pickup.
		if (PickupRing.active)
		{
			if (timer > animationTime)
			{
				timer = 0;
				PickupRing.SetActiveRecursively(false);
			}
			
			timer += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// The pickup amount is ignored. Every pickup restarts the timer and replays the scale and fade
	/// tweens from the start.
	/// </summary>
	private void OnPickup(float amount)
	{
		timer = 0;
		PickupRing.SetActiveRecursively(true);
		iTweenEvent.GetEvent(PickupRing, "scale").Play();
		iTweenEvent.GetEvent(PickupRing, "fade").Play();
	}
}
