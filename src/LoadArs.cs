/// <summary>
/// The scenes the home page can start through LoadAr.
/// </summary>
public enum LoadArs
{
    CardAr_land,
    CardAr_sky,
    CardAr_ocean,
    CardAr_city,
    SpeechAr,
    PetAr,
    CheckQRCode,
    HomePage
}
