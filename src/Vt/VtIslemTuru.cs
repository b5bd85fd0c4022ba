/*
 * Declares five values written in hex, 0x000 to 0x004, where BilgiCek, being zero, is the default
 * value.
 */
using ValleLio.Lib;

namespace ValleLio.WS.Vt
{
    public enum VtIslemTuru
    {
        BilgiCek = 0x000,
        KayitEkle = 0x001,
        KayitSil = 0x002,
        KayitGuncelle = 0x003,
        KayitDegismis = 0x004

    }

}
