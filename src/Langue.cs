/// <summary>
/// UI languages. The value is the index into GlobalVal.langueDownloaded and the number in the
/// language buttons' names, and the member name is the PlayerPrefs key and the ui.xml langid.
/// </summary>
public enum Langue
{
    zh = 0,
    en = 1,
    es = 2,
    ko = 3,
    ja = 4,
    de = 5,
    fr = 6,
    ru = 7,
    it = 8,
    zh_TW = 9,
    none = 10
}
