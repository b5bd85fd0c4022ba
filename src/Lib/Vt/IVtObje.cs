namespace ValleLio.Lib.Vt
{
    /// <summary>
    /// A class that describes one database object (table, function, view, seed script).
    /// </summary>
    public interface IVtObje
    {
        VtObje LinaVtObje();
    }

    /// <summary>
    /// A module's schema builder (its CVt.VtOlustur), found by reflection in the module's dll.
    /// Returns the collected error text, null when nothing failed.
    /// </summary>
    public interface IVtOlustur
    {
        string GetVtOlustur(string kurumKod);
    }
}
