using System;
using System.Collections.Generic;
using System.Text;
using ValleLio.Lib.Vt;

namespace ValleLio.Lib.GalvarexNesne
{
    /// <summary>A node of a module's object tree (module, menu, form) in SERVISLINANESNE.</summary>
    [Serializable]
    public class GalvarexNesneCL
    {
        public long Id { get; set; }
        public long ParentId { get; set; }
        public NesneTur TurId { get; set; }
        public string Ad { get; set; }
        public string Aciklama { get; set; }
        public FormTipi TurDetayKod { get; set; }
    }

    /// <summary>
    /// A module's object tree. SqlInsert writes it into SERVISLINANESNE.
    /// </summary>
    [Serializable]
    public class GalvarexNesneleri
    {
        public string Versiyon { get; set; }
        public int ModulId { get; set; }
        public int SiraNo { get; set; }
        public List<GalvarexNesneCL> Nesneler { get; set; } = new List<GalvarexNesneCL>();

        /// <summary>
        /// One block that updates each node, or inserts it when its ID is missing, so it can run
        /// again on every schema update. SIRANO is SiraNo on a root node (PARENTID 0) and the
        /// node's place in Nesneler elsewhere.
        /// </summary>
        public string SqlInsert
        {
            get
            {
                StringBuilder sb = new StringBuilder("BEGIN").AppendLine();
                for (int i = 0; i < Nesneler.Count; i++)
                {
                    GalvarexNesneCL n = Nesneler[i];
                    string id = n.Id.SqlKolonEkle();
                    string parentId = n.ParentId.SqlKolonEkle();
                    string turId = ((int)n.TurId).SqlKolonEkle();
                    string ad = n.Ad.SqlKolonEkle();
                    string aciklama = n.Aciklama.SqlKolonEkle();
                    string turDetayKod = ((int)n.TurDetayKod).SqlKolonEkle();
                    string siraNo = (n.ParentId == 0 ? SiraNo : i + 1).SqlKolonEkle();
                    sb.AppendFormat("UPDATE SERVISLINANESNE SET PARENTID = {1}, TURID = {2}, AD = {3}, ACIKLAMA = {4}, TURDETAYKOD = {5}, SIRANO = {6} WHERE ID = {0};",
                        id, parentId, turId, ad, aciklama, turDetayKod, siraNo).AppendLine();
                    sb.AppendFormat("INSERT INTO SERVISLINANESNE (ID, PARENTID, TURID, AD, ACIKLAMA, TURDETAYKOD, SIRANO) SELECT {0}, {1}, {2}, {3}, {4}, {5}, {6} FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM SERVISLINANESNE WHERE ID = {0});",
                        id, parentId, turId, ad, aciklama, turDetayKod, siraNo).AppendLine();
                }
                sb.Append("COMMIT;").AppendLine().Append("END;");
                return sb.ToString();
            }
        }
    }
}
