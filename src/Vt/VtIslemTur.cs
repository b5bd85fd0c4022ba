/*
 * Numbers the three members Insert 1, Update 2, Delete 3, which is not the order they are declared
 * in.
 */
namespace ValleLio.WS.Vt
{
    public enum VtIslemTur
    {
        Insert = 1,
        Delete = 3,
        Update = 2
    }
}
