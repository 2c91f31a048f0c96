/// <summary>
/// Five language codes, valued 0 to 4 in the order listed.
/// </summary>
public enum LanguageCode { EN, KO, ZS, ZT, JA }
