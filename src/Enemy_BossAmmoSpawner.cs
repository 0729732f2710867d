/*
 * Drops a random ammo pack at this enemy's position each time, while it is being hit, its health
 * has fallen by at least dropHealthPercent of its maximum since the last drop.
 */
using UnityEngine;

public class Enemy_BossAmmoSpawner : MonoBehaviour 
{
	public int dropHealthPercent = 10;
	
	private int _actualHPStep;
	private int _lastHealthAmount;
	private EnemyHealth _healthScript;
	private Transform _myTransform;
	
	void Awake()
	{
		_healthScript = GetComponent<EnemyHealth>();
		_myTransform = transform;
	}
	
	void Start()
	{
		_lastHealthAmount = _healthScript.MaxHealth;
		// Integer math truncates: MaxHealth 250 at 10 gives 2500 / 100 = 25 health per drop.
		_actualHPStep = _healthScript.MaxHealth * dropHealthPercent / 100;
	}
	
	void Update()
	{
		if(_healthScript.IsHit)
		{
			// At most one pack spawns per frame, and the baseline resets to current health, so a
			// 60-point loss with a step of 25 yields one pack.
			if(_lastHealthAmount - _healthScript.CurHealth >= _actualHPStep)
			{
				// Spawn item
				AmmoPickupController.Instance.SpawnRandomPack(_myTransform.position);
				
				// Assign new value to compare later
				_lastHealthAmount = _healthScript.CurHealth;
			}
		}
	}
}
