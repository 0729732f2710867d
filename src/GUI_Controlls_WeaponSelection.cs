/*
 * Steps through the player's weapon slots each time this button is released. If no WeaponSelection
 * is assigned, Awake falls back to the one on the Player-tagged object.
 */
using UnityEngine;

public class GUI_Controlls_WeaponSelection : MonoBehaviour
{
    public WeaponSelection weaponSelection;

    #region Implementation

    void Awake()
    {
        if ( !weaponSelection )
        {
            weaponSelection = GameObject.FindWithTag( "Player" ).GetComponent<WeaponSelection>();
        } //end if
    }

    void Start()
    {
    }

    void OnPress( bool isDown )
    {
        // Both press and release are ignored while a switch is in progress.
        if ( weaponSelection.IsSwitching ) { return; }
        
        if ( !isDown )
        {
            weaponSelection.WeaponSlotID++;
            // Wraps past the last slot: with 3 slots, ID 2 becomes 3 and then 0.
            if ( weaponSelection.WeaponSlotID >= weaponSelection.weaponSlots.Length )
            {
                weaponSelection.WeaponSlotID = 0;
            } //end if

            // Empty slots are not selected, but the ID still advances, so the next press moves on
            // from there.
            if ( weaponSelection.weaponSlots[ weaponSelection.WeaponSlotID ].transform.childCount > 0 )
            {
                weaponSelection.SelectWeapon( weaponSelection.WeaponSlotID );
            } //end if
        } //end if
    }

    #endregion

}
