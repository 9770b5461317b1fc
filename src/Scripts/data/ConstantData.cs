/*
 * Game-wide settings asset covering the speed modifier, save interval, starting page, version
 * string, the prestige resources, and separate development and production analytics keys.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/ConstantData")]
public class ConstantData : ScriptableObject {
    [Header("Game")]
    public float globalGameSpeedModifier;
    public float saveGameInterval;
    public GamePage startingPage;
    public string gameVersion;

    [Header("Prestige")]
    public ResourceType prestigeRequirement;
    public ResourceType prestigeBonus;

    [Header("Analytics")]
    public string devAnalogApiKey;
    public string prodAnalogApiKey;
}
