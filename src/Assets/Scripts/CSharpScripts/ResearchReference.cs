/// <summary>
/// Nine values: None, the default zero, then eight numbered research references.
/// </summary>
public enum ResearchReference {
    None,
    Research1,
    Research2,
    Research3,
    Research4,
    Research5,
    Research6,
    Research7,
    Research8
}
