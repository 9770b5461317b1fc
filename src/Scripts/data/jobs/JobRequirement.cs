/*
 * Read-only pairing of a resource and the quantity a job consumes of it. Job uses the instances
 * themselves as dictionary keys.
 */
using System;

[Serializable]
public class JobRequirement {

    ResourceType resource;
    float quantity;

    public JobRequirement (ResourceType resource, float quantity) {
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
