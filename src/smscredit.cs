/*
 * On Start, adds hoeMushUNid to the manager's total score and saves the new total under
 * "total_score".
 */
using UnityEngine;

public class smscredit : MonoBehaviour
{
	public int hoeMushUNid = 999999;
	
	private void Awake()
	{
		
	}
		
	
	
	private void Start()
	{
        MainMenu_Manager.Instance.ChangeTotalScore(hoeMushUNid);

        PlayerPrefs.SetInt("total_score", MainMenu_Manager.Instance.TotalScore);
        PlayerPrefs.Save();
	}

	private void Update()
	{
		
	}
}
