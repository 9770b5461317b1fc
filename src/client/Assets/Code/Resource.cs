using System;
using UnityEngine;
using MonoBehaviours;

public class Resource {
    private ResourceType name;
    private float quantity;
    private string displayName;
    

    public Resource(ResourceType name, float quantity = 0) {
        this.name = name;
        this.displayName = ReferenceDataManager.GetNameForItem(name);
        this.quantity = quantity;
    }

    public string Name {
        get { return displayName; }
    }

    public ResourceType Type {
        get { return name; }
    }

    public float Quantity {
        get { return quantity; }
        set { quantity = value; }
    }
}
