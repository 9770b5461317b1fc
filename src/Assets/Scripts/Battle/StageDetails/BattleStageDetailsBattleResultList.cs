using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Game.Extensions;
using Game.Battle;

/// <summary>
/// Represents a list of battle results.
/// </summary>
public class BattleStageDetailsBattleResultList : MonoBehaviour
{
    /// <summary>
	/// Vertical offset between list items.
	/// </summary>
	private const float LIST_ITEM_Y_OFFSET = -30f;

    /// <summary>
    /// The no results text.
    /// </summary>
    private const string NO_RESULTS_TEXT = "NONE";

    /// <summary>
    /// The item list item prefab.
    /// </summary>
    public GameObject listItemPrefab;
    /// <summary>
    /// The header text.
    /// </summary>
    public Text listHeader;
    /// <summary>
    /// All list text items
    /// </summary>
    public List<Text> listTextItems;
    /// <summary>
    /// The container to hold all item list items.
    /// </summary>
    public Transform listItemsContainer;

    /// <summary>
    /// The color change flag.
    /// </summary>
    private bool colorChangeFlag;

	/// <summary>
	/// The text color.
	/// </summary>
	private Color textColor;

    /// <summary>
    /// Initialize the specified header text and list items.
    /// </summary>
    /// <param name="headerText">Header text.</param>
    /// <param name="listItems">List items.</param>
    public void Initialize(string headerText, List<ItemWithQuantity> listItems)
    {
        listHeader.text = headerText;

        // Old entries are removed before new ones are made, so refreshing does not stack a second
        // list on the first.
        ClearListItems();
        // An empty max list means no line gets a "/max" suffix.
        CreateListItems(listItems, new List<ItemWithQuantity>());
    }

    /// <summary>
    /// Initialize the specified header text, list items and maximum list items.
    /// <para />
    /// This is used for List items that have a maximum denoted by a seperator.
    /// 
    /// For instance:
    /// 
    /// Brains: 5/10
    /// 
    /// Five brains with maximum of ten displayed.
    /// </summary>
    /// <param name="headerText">Header text.</param>
    /// <param name="listItems">List items.</param>
    /// <param name="listItemsMax">List items max.</param>
    public void Initialize(string headerText, List<ItemWithQuantity> listItems, List<ItemWithQuantity> listItemsMax)
    {
        listHeader.text = headerText;

        ClearListItems();
        CreateListItems(listItems, listItemsMax);
    }

	/// <summary>
	/// Convenience method to give component view a color appearance.
	/// </summary>
	/// <param name="textColor">Text color.</param>
	public void SetColor(Color textColor, Color altTextColor)
	{
		// Stored so that items created later by CreateListItems take the same color.
		this.textColor = textColor;             
		// The header takes the alternate color, while the entries take the main one.
		this.listHeader.color = altTextColor;
		for (int itemIndex = 0; itemIndex < listTextItems.Count; itemIndex++)
		{
			listTextItems[itemIndex].color = textColor;
		}
        colorChangeFlag = true;
	}
 
    /// <summary>
    /// Creates the list items.
    /// </summary>
    /// <param name="listItems">List items.</param>
    /// <param name="listItemsMax">List items max.</param>
    private void CreateListItems(List<ItemWithQuantity> listItems, List<ItemWithQuantity> listItemsMax)
    {
        // An empty input still yields one "NONE" line, left at the prefab's position.
        if (listItems.Count <= 0)
        {
            Text listItemText = InstantiateListItem(NO_RESULTS_TEXT);
            listItemText.text = NO_RESULTS_TEXT;
            listTextItems.Add(listItemText);
            if (colorChangeFlag)
            {
                listItemText.color = textColor;
            }
            return;
        }

        for (int itemIndex = 0; itemIndex < listItems.Count; itemIndex++)
        {
            ItemWithQuantity listItem = listItems[itemIndex];
            // The item's ToString is used only as the object name; the displayed text comes from
            // CreateListItemText.
            Text listItemText = InstantiateListItem(listItem.item.ToString());
            listItemText.text = CreateListItemText(listItem, listItemsMax);
            PositionListItem(listItemText.gameObject.GetRectTransform(), itemIndex);
            listTextItems.Add(listItemText);

            if (colorChangeFlag)
            {
                listItemText.color = textColor;
            }
        }
    }

    /// <summary>
    /// Positions the list item based on index.
    /// </summary>
    /// <param name="listItemRectTransform">List item rect transform.</param>
    /// <param name="index">Index.</param>
    private void PositionListItem(RectTransform listItemRectTransform, int index)
    {
        // Each line sits 30 px below the previous one, so index 2 lands at y = -60.
        listItemRectTransform.SetAnchoredPositionY(index * LIST_ITEM_Y_OFFSET);
    }

    /// <summary>
    /// Creates the list item text.
    /// </summary>
    /// <returns>The list item text.</returns>
    /// <param name="listItem">List item.</param>
    private string CreateListItemText(ItemWithQuantity listItem, List<ItemWithQuantity> listItemsMax)
    {
        string listItemName = ReferenceDataManager.GetNameForItem(listItem.item);
        string listItemQuantity = listItem.quantity.ToString();

        // Search for max item.
        for (int itemIndex = 0; itemIndex < listItemsMax.Count; itemIndex++)
        {
            // The first matching entry in the max list wins. Items with no match show the quantity
            // alone.
            if (listItemsMax[itemIndex].item == listItem.item)
            {
                listItemQuantity = listItemQuantity + "/" + listItemsMax[itemIndex].quantity;
                break;
            }
        }

        // A quantity of 5 with a max of 10 gives "5/10 " followed by the item name.
        return listItemQuantity + " " + listItemName;
    }

    /// <summary>
    /// Instantiates the list item.
    /// </summary>
    /// <returns>The list item.</returns>
    /// <param name="objName">Object name.</param>
    private Text InstantiateListItem(string objName)
    {
        GameObject resultsListItem = Instantiate(listItemPrefab);
        Text resultText = resultsListItem.GetComponent<Text>();
        resultsListItem.name = objName;
        resultsListItem.transform.SetParent(listItemsContainer.transform, false);

        return resultText;
    }

    /// <summary>
    /// Clears the list items.
    /// </summary>
    private void ClearListItems()
    {
        foreach (Transform child in listItemsContainer.transform) 
        {
            listTextItems.Clear();
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // the transform does not disturb the loop.
            Destroy(child.gameObject);
        }
    }
}
