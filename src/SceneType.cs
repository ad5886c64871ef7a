/// <summary>
/// The four worlds. The numbers are the QR key's sixth character and the product id suffix.
/// </summary>
public enum SceneType
{
    unknow = 0,
    land = 1,
    sky = 2,
    ocean = 3,
    vehicles = 4
}
