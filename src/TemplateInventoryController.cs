/*
 * Keeps a catalogue of template inventory items, loaded from a Resources asset and initialized on
 * first access. An editor context-menu command copies every InventoryController item into it.
 * TemplateInventoryItem adds a TemplateID and reports "Inventory" as its classifier.
 */
using UnityEngine;
using System;
using System.Linq;

public class TemplateInventoryController : ItemController<TemplateInventoryItem>
{
    private static TemplateInventoryController instance = null;
	public static TemplateInventoryController get
	{
		get
		{
			if(instance == null)
			{
                instance = Resources.Load("PlayingHistory/EditMode/TemplateInventoryController", typeof(TemplateInventoryController)) as TemplateInventoryController;
				// Init runs only on the first access, right after loading.
				instance.Init();
			}

			return instance;
		}
	}

    protected override void Init()
    {
        base.Init();
    }

    [ContextMenu("Import items from InventoryController")]
    protected void ImportItemFromInventoryController()
    {
        // Each CreateNewItem call is expected to add one item at the end of items. With 3 existing
        // items, the first copy is read at index 3, the next at 4, and so on.
        int itemIndex = items.Length - 1;
        foreach (InventoryItem inventoryItem in InventoryController.get.items)
        {
            CreateNewItem();
            TemplateInventoryItem templateItem = items[itemIndex = itemIndex + 1];
            

            templateItem.name = inventoryItem.name;
            templateItem.image = inventoryItem.image;
            // Each interaction is copied with Clone into a new array of the same length.
            templateItem.interactions = new BaseItem.Interaction[inventoryItem.interactions.Length];
            for (int j = 0; j < inventoryItem.interactions.Length; j++)
            {
                templateItem.interactions[j] = inventoryItem.interactions[j].Clone();
            }
        }
    }
}

[Serializable]
public class TemplateInventoryItem : InventoryItem
{
    // Members
    public TemplateID templateID;

    // Properties
    protected override string classifierID
    {
        get
        {
            return "Inventory";
        }
    }
}
