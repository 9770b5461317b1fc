/// <summary>
/// Job color style: default, one simple color, or complex parts.
/// </summary>
public enum JobCustomColorMode {
    None,
    Simple,
    Complex
}
