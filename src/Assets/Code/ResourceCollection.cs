/*
 * Tracks each resource's current quantity, cap and lifetime gains in three dictionaries keyed by
 * ResourceType. A type's base cap must be registered once through SetBaseResourceCap before any
 * quantity is stored for it, because every quantity write reads the cap and throws when none
 * exists. Quantity writes are clamped to between zero and the total cap unless
 * allowUnboundedResources is set. Positive changes made through UpdateResourceQuantity also add to
 * the lifetime total. Enumeration yields KeyValuePair<ResourceType, float> pairs of type and
 * current quantity, which is how MainSaveState reads the collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MonoBehaviours;
using UnityEngine;

public class ResourceCollection : IEnumerable {

	/// <summary>
	/// The total cap is the base plus the accumulated increases. They are kept apart so
	/// GetResourceCapBonus can save only the increases, while the base is set once by
	/// SetBaseResourceCap.
	/// </summary>
	private class ResourceCap {
		public float baseCap;
		public float capIncreases;
		
		public ResourceCap(float baseCap) {
			this.baseCap = baseCap;
		}
		
		public float TotalCap {
			get { return baseCap + capIncreases; }
		}
	}

	/// <summary>
	/// When true, SetResourceQuantity stores the raw value, so quantities may go below zero or
	/// above the cap.
	/// </summary>
	public bool allowUnboundedResources;
	
	private Dictionary<ResourceType, Resource> resources;
	
	private Dictionary<ResourceType, ResourceCap> resourceCaps;
	
	private Dictionary<ResourceType, float> lifetimeResourceTotal;
	
	public ResourceCollection() {
		resources = new Dictionary<ResourceType, Resource>();
		resourceCaps = new Dictionary<ResourceType, ResourceCap>();
		lifetimeResourceTotal = new Dictionary<ResourceType, float>();
	}
	
	// Initializes the state of the Collection based off save data
	public void LoadResourceData(ResourceType resourceType, float quantity, float lifetimeQuantity, float capIncreases) {
		// Cap increases go in first because SetResourceQuantity clamps against the total cap. With
		// base 100, saved increases 50 and saved quantity 120, this order keeps 120; setting the
		// quantity first would clamp it to 100.
		UpdateResourceCap(resourceType, capIncreases);
		SetResourceQuantity(resourceType, quantity);
		SetLifetimeQuantity(resourceType, lifetimeQuantity);
	}

	/// <summary>
	/// A type that was never set reads as 0 instead of throwing, so cost checks such as those in
	/// ResearchTopic work for resources the player has not gained yet.
	/// </summary>
	public float this[ResourceType resourceType] => resources.ContainsKey(resourceType) ? resources[resourceType].Quantity : 0;

	public float GetLifetimeResourceQuantity(ResourceType resourceType) {
		return (lifetimeResourceTotal.ContainsKey(resourceType) ? lifetimeResourceTotal[resourceType] : 0f);
	}
	
	public float GetResourceCap(ResourceType resourceType) {
		if (resourceCaps.ContainsKey(resourceType) == false) {
			Debug.LogError("You have a reference to " + resourceType + " but there is no JobData for it!");
			throw new ArgumentException("Attempted to get cap resource without defined cap!");
		}
		return resourceCaps[resourceType].TotalCap;
	}
	
	public float GetResourceCapBonus(ResourceType resourceType) {
		if (resourceCaps.ContainsKey(resourceType) == false) {
			Debug.LogError("You have a reference to " + resourceType + " but there is no JobData for it!");
			throw new ArgumentException("Attempted to get cap bonus resource without defined cap!");
		}
		return resourceCaps[resourceType].capIncreases;
	}
	
	/// <summary>
	/// Adds to the existing increases; a negative value lowers the cap. Undefined is ignored, and a
	/// type with no base cap throws.
	/// </summary>
	public void UpdateResourceCap(ResourceType resourceType, float quantity) {
		if (resourceType == ResourceType.Undefined) {
			return;
		}
		if (resourceCaps.ContainsKey(resourceType)) {
			resourceCaps[resourceType].capIncreases += quantity;
		}
		else {
			throw new ArgumentException("Attempted to increment resource cap on resource without base cap!");
		}
	}

	/// <summary>
	/// Turns an absolute target cap into an increase over the base. With base 100, passing 250
	/// gives capIncreases 150 and TotalCap 250. The stored quantity is not re-clamped to the new
	/// cap.
	/// </summary>
	public void SetResourceCap(ResourceType resourceType, float quantity) {
		if (resourceType == ResourceType.Undefined) {
			return;
		}
		if (resourceCaps.ContainsKey(resourceType)) {
			resourceCaps[resourceType].capIncreases = (quantity - resourceCaps[resourceType].baseCap);
		}
		else {
			throw new ArgumentException("Attempted to set resource cap on resource without base cap!");
		}
	}

	/// <summary>
	/// The new value is current plus delta and is then clamped, so spending more than is held
	/// leaves 0 unless unbounded. The lifetime total gets the raw delta rather than the clamped
	/// change: with 90 held, cap 100 and +30, the stored quantity is 100 but lifetime grows by 30.
	/// </summary>
	public void UpdateResourceQuantity(ResourceType resourceType, float quantity, bool trackTotal = true) {
		SetResourceQuantity(resourceType, (resources.ContainsKey(resourceType) ? quantity + resources[resourceType].Quantity : quantity));
		if (trackTotal) {
			UpdateResourceLifetimeTotal(resourceType, quantity);
		}
	}
	
	/// <summary>
	/// Each type may register a base cap only once, so a second call on the same collection throws.
	/// </summary>
	public void SetBaseResourceCap(ResourceType resourceType, float quantity) {
		if (resourceType == ResourceType.Undefined) {
			return;
		}
		if (resourceCaps.ContainsKey(resourceType) == false) {
			resourceCaps[resourceType] = new ResourceCap(quantity);
		}
		else {
			throw new ArgumentException("Attempted to set base resource cap more than once!");
		}
	}

	private void SetResourceQuantity(ResourceType resourceType, float quantity) {
		if (resourceType == ResourceType.Undefined) {
			return;
		}
		// Throws for a type with no registered cap, even when allowUnboundedResources is true.
		float cap = GetResourceCap(resourceType);
		// Assigned workers count against the Worker cap, so cap 10 with 4 assigned allows at most
		// 6 idle workers.
		cap -= resourceType == ResourceType.Worker ? Main.assignedWorkers : 0;
		float clampedQuantity = Mathf.Min(cap, quantity);
		// Max is applied after Min, so when assigned workers exceed the cap the result is 0 rather
		// than negative.
		clampedQuantity = Mathf.Max(0, clampedQuantity);
		if (resources.ContainsKey(resourceType) == false) {
			resources.Add(resourceType, new Resource(resourceType, allowUnboundedResources ? quantity : clampedQuantity));
		}
		else {
			resources[resourceType].Quantity = allowUnboundedResources ? quantity : clampedQuantity;
		}
	}
	
	/// <summary>
	/// Overwrites the total outright and does not accumulate; LoadResourceData uses it to restore
	/// saved values.
	/// </summary>
	private void SetLifetimeQuantity(ResourceType resourceType, float quantity)
	{
		if (resourceType == ResourceType.Undefined) {
			return;
		}
		if (lifetimeResourceTotal.ContainsKey(resourceType) == false) {
			lifetimeResourceTotal.Add(resourceType, quantity);
		}
		else {
			lifetimeResourceTotal[resourceType] = quantity;
		}
	}
	
	private void UpdateResourceLifetimeTotal(ResourceType resourceType, float quantity) {
		if (resourceType == ResourceType.Undefined) {
			return;
		}
		// Only gains count, so spending never lowers the lifetime total.
		if (quantity <= 0) {
			return;
		}
		if (lifetimeResourceTotal.ContainsKey(resourceType) == false) {
			lifetimeResourceTotal.Add(resourceType, quantity);
		}
		else {
			lifetimeResourceTotal[resourceType] += quantity;
		}
	}

	/// <summary>
	/// Wraps the Values enumerator of the quantity dictionary and turns each Resource into a boxed
	/// pair of type and quantity. Order follows the dictionary's enumeration.
	/// </summary>
	private class ResourceEnumerator : IEnumerator {
		IEnumerator collectionEnumerator;

		public ResourceEnumerator(Dictionary<ResourceType, Resource> resources){
			collectionEnumerator = resources.Values.GetEnumerator();
		}

		public void Reset(){
			collectionEnumerator.Reset();
		}
		
		public object Current{
			get { 
				Resource resource = collectionEnumerator.Current as Resource; 
				return new KeyValuePair<ResourceType, float>(resource.Type, resource.Quantity);
			}
		}
		
		public bool MoveNext(){
			return collectionEnumerator.MoveNext();
		}
	 }

	/// <summary>
	/// The explicit interface member forwards to the public GetEnumerator, so both paths give the
	/// same enumerator.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
	{
	    return GetEnumerator();
	}
	
	public IEnumerator GetEnumerator()
	{
		return new ResourceEnumerator(resources);
	}

}
