/// <summary>
/// Languages a model can speak in. The name is part of every clip path and the voice buttons pass
/// the value. cn is reached only from the voice buttons; the rest are Langue's names in Langue's
/// order, so VoicePanel can parse the current UI language.
/// </summary>
public enum VoiceLanguage
{
    cn = 0,
    zh = 1,
    en = 2,
    es = 3,
    ko = 4,
    ja = 5,
    de = 6,
    fr = 7,
    ru = 8,
    it = 9,
    zh_TW = 10
}
