namespace ValleLio.Lib.GalvarexNesne
{
    /// <summary>Object types: the ids of the SERVISLINANESNETUR seed.</summary>
    public enum NesneTur
    {
        Modul = 1,
        SubMenu = 2,
        Form = 3,
        Buton = 4,
        KayitButon = 5,
        Grup = 6,
        Kullanici = 7
    }

    /// <summary>
    /// Form flags stored in SERVISLINANESNE.TURDETAYKOD; bit 1 marks a form the menu search lists.
    /// </summary>
    public enum FormTipi
    {
        Genel = 1,
        GalvarexVtOlustur = 2
    }

    /// <summary>
    /// The right a record button needs (FN_SERVISKULLANICIKYTBTNYETKI): 1 reads YETKI, 2 YETKI1.
    /// </summary>
    public enum ButonYetkiTur : short
    {
        Yetki = 1,
        Yetki1 = 2
    }
}
