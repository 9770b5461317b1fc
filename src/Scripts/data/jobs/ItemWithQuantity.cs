/*
 * A resource paired with an amount, such as a job input or an unlock item.
 */
using System;

[Serializable]
public class ItemWithQuantity {
    public ResourceType item;
    public float quantity;

    public ItemWithQuantity(ResourceType item, float quantity) {
        this.item = item;
        this.quantity = quantity;
    }
}
