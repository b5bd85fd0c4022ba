/*
 * Gathers database object definitions from licensed service modules and lists the objects already
 * in the current schema. VtKarsilastir matches each licensed service module name against the
 * *.WS.dll files in the bin folder and loads each matching assembly. When the assembly has a
 * CVt.VtOlustur type with a GetVtHazirla property, the VtObje list that property returns is added
 * to _objecList; the method then returns a table with the comparison columns and no rows.
 * GetUserObjects reads USER_OBJECTS for one object type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;

using Lina.Common;
using ValleLio.Lib.CLib;
using ValleLio.Lib.Clisans;
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;

namespace ValleLio.WS.CIslem
{
    public class VeriTabaniKontrolCI
    {
        #region Fonksiyonlar

        /// <summary>
        /// Filters by ty.ToString(), so enum member names must match Oracle OBJECT_TYPE values such
        /// as TABLE; the query runs with an empty kurumKod.
        /// </summary>
        public static DataTable GetUserObjects(VtObjeTur ty)
        {
            var sql = string.Format("SELECT OBJECT_NAME FROM USER_OBJECTS WHERE OBJECT_TYPE = {0} ORDER BY OBJECT_NAME", SqlVtIslem.SqlKolonEkle(ty.ToString()));

            var dT = VtIslem.ExecuteReader(sql, "");
            dT.TableName = "USER_OBJECTS";
            return dT;
        }

        #endregion

        #region Private

        private IList<string> _dllFiles;
        private List<VtObje> _objecList;

        /// <summary>
        /// Returns the index in _dllFiles of the entry whose name after the last backslash equals
        /// dllAd, ignoring case, or -1. An entry with no backslash stops the search at once with
        /// -1, even if a later entry would match.
        /// </summary>
        private int DllAd(string dllAd)
        {
            int i = 0;
            foreach (string fName in _dllFiles)
            {
                int sir = fName.LastIndexOf(@"\");
                if (sir < 0)
                {
                    return -1;
                }
                if (fName.Substring(sir + 1, fName.Length - sir - 1).ToLower() == dllAd.ToLower())
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// Fetches the licensed service module list again on every call and compares names without
        /// regard to case.
        /// </summary>
        private bool LisansKontrolu(string dllAd)
        {
            return LisansIslem.ModulNameList(CommonCI.LisansKodu, false, false, true).Any(m => m.ToLower() == dllAd.ToLower());
        }
        #endregion

        public DataTable VtKarsilastir(List<VtObjeTur> typs)
        {
            _objecList = new List<VtObje>();
            var m = LisansIslem.ModulNameList(CommonCI.LisansKodu, false, false, true);
            var path = CommonCI.BinKlasoru;
            _dllFiles = Directory.GetFiles(path, "*.WS.dll", SearchOption.TopDirectoryOnly).ToList();

            foreach (string s in m)
            {
                // Removes the first ".DLL" of any case to get the namespace root, so X.WS.dll
                // becomes X.WS; a name without it makes IndexOf return -1 and Remove throws.
                var sinifAd = s.Remove(s.ToUpper().IndexOf(".DLL"), 4);
                var dllInd = DllAd(s);
                // The non-short-circuit & evaluates LisansKontrolu even when no file matched.
                if ((dllInd >= 0) & LisansKontrolu(s))
                {
                    var mAsm = Assembly.Load(AssemblyName.GetAssemblyName(_dllFiles[dllInd]));
                    if (mAsm != null)
                    {
                        Type myI = mAsm.GetType(sinifAd + ".CVt.VtOlustur");
                        // GetVtHazirla is a property, so its getter is called on a new instance
                        // made with the parameterless constructor; the value must be a
                        // List<VtObje>, or the cast throws.
                        var methodInfo = myI?.GetProperty("GetVtHazirla")?.GetMethod;
                        if (methodInfo != null)
                        {
                            object obj = Activator.CreateInstance(myI, null);
                            _objecList.AddRange((List<VtObje>)methodInfo.Invoke(obj, null));

                        }
                    }
                }
            }

            DataTable dt = new DataTable("GalvarexVt")
                               {
                                   Columns =
                                       {
                                           {"TIP", typeof (string)},
                                           {"MODULAD", typeof (string)},
                                           {"OBJECTAD", typeof (string)},
                                           {"KOLON", typeof (string)},
                                           {"DURUM", typeof (string)},
                                           {"SONUC", typeof (short)}
                                       }
                               };
            return dt;
        }
    }
}
