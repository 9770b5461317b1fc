/*
 * Holds one resource's type, display name and quantity. The display name is looked up from
 * ReferenceDataManager once, in the constructor. The quantity setter does no checks; clamping is
 * done by ResourceCollection.
 */
using System;
using UnityEngine;
using MonoBehaviours;

public class Resource {
    private ResourceType type;
    private float quantity;
    private string displayName;
    

    public Resource(ResourceType type, float quantity = 0) {
        this.type = type;
        this.displayName = ReferenceDataManager.GetNameForItem(type);
        this.quantity = quantity;
    }

    public string Name {
        get { return displayName; }
    }

    public ResourceType Type {
        get { return type; }
    }

    public float Quantity {
        get { return quantity; }
        set { quantity = value; }
    }
}
