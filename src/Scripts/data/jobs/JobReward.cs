/*
 * Read-only pairing of the resource a job produces and a quantity, which JobFactory always sets to
 * 1.
 */
using System;

[Serializable]
public class JobReward {

    ResourceType resource;
    float quantity;

    public JobReward (ResourceType resource, float quantity) {
        this.resource = resource;
        this.quantity = quantity;
    }

    public ResourceType Resource {
        get { return resource; }
    }

    public float Quantity {
        get { return quantity; }
    }
}
