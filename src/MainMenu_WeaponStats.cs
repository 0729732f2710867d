/*
 * Shows the stats panel for the selected shop item. SelectItem stores the item in a static field,
 * shows its name, writes the text of each StatLabel whose type matches the item's and fills the
 * sliders. SetStatBars alone refreshes the sliders, as the upgrade popup does after adding stats.
 */
using UnityEngine;

public class MainMenu_WeaponStats : MonoBehaviour
{
    public static MainMenu_WeaponStats Instance;
    public static MainMenu_ShopItem SelectedItem;

    public MainMenu_ShopItem[]      Items;
    public UISlider[]               StatBars;
    public UILabel                  ItemName;
    public StatLabel[]              labels;

    private float                   StatBarDefaultLength;

    /// <summary>
    /// Pairs a label with the text it shows for one item type. Labels of other types keep whatever
    /// text they had.
    /// </summary>
    [System.Serializable]
    public class StatLabel
    {
        public MainMenu_ShopItem.ItemType type;
        public UILabel                    label;
        public string                     text;
    }


	private void Awake()
	{
        Instance = this;
	}


    public void SelectItem(MainMenu_ShopItem item)
    {
        SelectedItem = item;
        ItemName.text = item.ItemInfoName;
        
        foreach (var label in labels)
        {
            if (label.type != item.Type)
            {
                continue;
            }
            
            label.label.text = label.text;
        }

        SetStatBars(item);
    }

    public void SetStatBars(MainMenu_ShopItem item)
    {
        for (int i = 0; i < StatBars.Length; i++)
        {
            // Bar i takes StatsValues[i] as its slider value directly. StatsValues needs at least
            // as many entries as there are bars.
            StatBars[i].sliderValue = item.StatsValues[i];
        }
    }
}
