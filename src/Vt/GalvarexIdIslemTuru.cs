/*
 * Declares four named options numbered 0 to 3, where IdArttirKeyYok, being zero, is the default
 * value.
 */
using ValleLio.Lib;

namespace ValleLio.WS.Vt
{
    public enum GalvarexIdIslemTuru
    {
        IdArttirKeyYok = 0,
        IdSabitKeyYok = 1,
        IdArttirKeyArttir = 2,
        IdArttirKeySabit = 3,
    }
}
