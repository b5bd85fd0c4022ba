/*
 * Finds installed module assemblies and, by reflection, runs their database setup or reports their
 * file versions. Both public methods rescan the bin folder for *.WS.dll into the shared _dllFiles
 * field before DllAd looks names up in it. A module is used only when its file is found and its
 * name appears in the licensed module list.
 */
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CInterface;
using ValleLio.Lib.Clisans;
using ValleLio.Lib.Vt;
using ValleLio.WS.CIslem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Web;

namespace ValleLio.WS.ValleLioServis
{
    /// <summary>
    /// With a single instance, _dllFiles is shared by every call and is replaced at the start of
    /// each public method.
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single)]
    public class SrvKurulumSV : ISrvKurulumSV
    {
        private IList<string> _dllFiles;

        /// <summary>
        /// Returns the index in _dllFiles of the first path whose file name matches
        /// case-insensitively: "C:\bin\Abc.WS.dll" is compared as "Abc.WS.dll".
        /// </summary>
        private int DllAd(string dllAd)
        {
            int intControl = 0;
            foreach (string dosya in _dllFiles)
            {
                int lastTerminatorIndex = dosya.LastIndexOf('\\');
                if (lastTerminatorIndex < 0)
                {
                    // A path with no backslash ends the search at once with -1, even if a later
                    // path would match.
                    return -1;
                }
                string subCurstring = dosya.Substring(lastTerminatorIndex + 1, dosya.Length - lastTerminatorIndex - 1);
                if (subCurstring.ToLower() == dllAd.ToLower())
                {
                    return intControl;
                }
                intControl = intControl + 1;

            }
            return -1;
        }

        private bool LisansKontrolu(string dllAd)
        {
            return (LisansIslem.ModulNameList(CommonCI.LisansKodu, false, false, true)).Any(m => m.ToLower() == dllAd.ToLower());
        }

        public string VtGuncelle(List<string> moduller, string kurumKod)
        {
            string result = null;
            // A first entry of "*" replaces the whole request with every licensed module name.
            if (moduller[0] == "*")
            {
                moduller = LisansIslem.ModulNameList(CommonCI.LisansKodu, false, false, true);
            }

            string dir = CommonCI.BinKlasoru;
            _dllFiles = Directory.GetFiles(dir, "*.WS.dll", SearchOption.TopDirectoryOnly).ToList();
            foreach (var modulAd in moduller)
            {
                // Each name must contain ".dll" in any case, otherwise IndexOf gives -1 and Remove
                // throws; "Abc.WS.dll" becomes "Abc.WS".
                string dllAd = modulAd.Remove(modulAd.ToUpper().IndexOf(".DLL"), 4);
                int dllIndis = DllAd(modulAd);
                if (dllIndis >= 0 & LisansKontrolu(modulAd) == true)
                {
                    Assembly asm = Assembly.Load(AssemblyName.GetAssemblyName(_dllFiles[dllIndis]));
                    if (asm != null)
                    {
                        // The setup type is looked up as "<name without .dll>.CVt.VtOlustur" and a
                        // missing type is skipped without error.
                        Type argsType = asm.GetType(dllAd + ".CVt.VtOlustur", false);

                        if (argsType != null)
                        {
                            IVtOlustur args = (IVtOlustur)Activator.CreateInstance(argsType);
                            // Output from each module is appended in order; if no module
                            // contributes, the method returns null.
                            result = result + args.GetVtOlustur(kurumKod);
                        }
                    }
                }
            }
            return result;
        }

        public List<string> GuncellenecekModulListesi(ServisIstek servisKontrol)
        {
            ValleLio.WS.CIslem.ServisIstekIslemCI.IstekKontrol(servisKontrol);
            List<string> result = new List<string>();
            List<string> tList = ValleLio.Lib.Clisans.LisansIslem.ModulNameList(CommonCI.LisansKodu, false, false, true);
            string dir = CommonCI.BinKlasoru;
            _dllFiles = Directory.GetFiles(dir, "*.WS.dll", SearchOption.TopDirectoryOnly).ToList();

            foreach (var modulAd in tList)
            {
                int dllIndis = DllAd(modulAd);
                if (dllIndis >= 0 & LisansKontrolu(modulAd) == true)
                {
                    Assembly asm = Assembly.Load(AssemblyName.GetAssemblyName(_dllFiles[dllIndis]));
                    if (asm != null)
                    {
                        // Each entry is the module name, a semicolon and the file version read
                        // from the loaded assembly's location.
                        FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(asm.Location);
                        result.Add(modulAd + (";" + fileVersion.FileVersion));

                    }
                }
            }
            return result;
        }
    }
}
