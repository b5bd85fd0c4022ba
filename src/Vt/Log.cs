/*
 * Writes one audit row into the SERVISVERIISLEM table that describes a change to a record of
 * another table. Callers set the properties (link, object, operation type, table name, record id,
 * before and after data, user) and then call LogYaz with an institution code. LogYaz opens a
 * VtBaglan connection for that code, sends one PL/SQL block that locks the table and inserts the
 * row, and closes the connection afterwards. Each property value is turned into SQL text by
 * SqlVtIslem.SqlKolonEkle.
 */
using Oracle.DataAccess.Client;
using System;
using System.Data;
using ValleLio.Lib.Vt;

namespace ValleLio.WS.Vt
{
    public class Log
    {
        private long _id;
        private long _linkId;
        private long _GalvarexNesneId;
        private DateTime _islemTarihi;
        /// <summary>
        /// The operation kind; LogYaz casts it to int, so the ISLEM column holds the enum's numeric
        /// value.
        /// </summary>
        private VtIslemTur _islem;
        private string _tablo;
        private long _tabloKayitId;
        /// <summary>
        /// These hold the before and after images of the changed record as text, written to
        /// VERIONCEKI and VERISONRAKI.
        /// </summary>
        private string _veriOncekiKayit;
        private string _veriSonrakiKayit;
        /// <summary>
        /// This one user id is written to both ILKKAYITKULLANICIID and SONKAYITKULLANICIID of the
        /// audit row.
        /// </summary>
        private long _kullaniciId;

        public long Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        public long LinkId
        {
            get
            {
                return _linkId;
            }

            set
            {
                _linkId = value;
            }
        }

        public long GalvarexNesneId
        {
            get
            {
                return _GalvarexNesneId;
            }

            set
            {
                _GalvarexNesneId = value;
            }
        }

        public DateTime IslemTarihi
        {
            get
            {
                return _islemTarihi;
            }

            set
            {
                _islemTarihi = value;
            }
        }

        public VtIslemTur Islem
        {
            get
            {
                return _islem;
            }

            set
            {
                _islem = value;
            }
        }

        public string Tablo
        {
            get
            {
                return _tablo;
            }

            set
            {
                _tablo = value;
            }
        }

        public long TabloKayitId
        {
            get
            {
                return _tabloKayitId;
            }

            set
            {
                _tabloKayitId = value;
            }
        }

        public string VeriOncekiKayit
        {
            get
            {
                return _veriOncekiKayit;
            }

            set
            {
                _veriOncekiKayit = value;
            }
        }

        public string VeriSonrakiKayit
        {
            get
            {
                return _veriSonrakiKayit;
            }

            set
            {
                _veriSonrakiKayit = value;
            }
        }

        public long KullaniciId
        {
            get
            {
                return _kullaniciId;
            }

            set
            {
                _kullaniciId = value;
            }
        }

        /// <summary>
        /// kurumKod goes to VtBaglan.Open: an empty string connects as the configured default user,
        /// and any other value becomes the Oracle user id.
        /// </summary>
        public void LogYaz(string kurumKod)
        {
            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open(kurumKod);

            // The exclusive table lock is held until the block's transaction ends, so concurrent
            // runs of this block wait for each other while MAX(ID)+1 is computed. For an empty
            // table COALESCE turns NULL into 0, which gives ID 1; if the highest ID is 41, the new
            // row gets 42. Placeholders {0} to {8} map to the nine values below in column order,
            // and KullaniciId fills both user columns.
            var sSql = string.Format("BEGIN LOCK TABLE SERVISVERIISLEM IN EXCLUSIVE MODE;\r\n" +
                                     "                                         INSERT INTO SERVISVERIISLEM\r\n" +
                                     "                                         (ID,LINKID,GalvarexNESNEID,ISLEM,TABLO,TABLOKAYITID,VERIONCEKI,VERISONRAKI,\r\n" +
                                     "                                          ILKKAYITKULLANICIID, SONKAYITKULLANICIID )\r\n" +
                                     "                                         VALUES ((SELECT COALESCE(MAX(ID),0) + 1 FROM SERVISVERIISLEM),{0},{1},{2},{3},{4},{5},{6},{7},{8}); END;",
                                     SqlVtIslem.SqlKolonEkle(LinkId),
                                     SqlVtIslem.SqlKolonEkle(GalvarexNesneId),
                                     SqlVtIslem.SqlKolonEkle((int)Islem),
                                     SqlVtIslem.SqlKolonEkle(Tablo),
                                     SqlVtIslem.SqlKolonEkle(TabloKayitId),
                                     SqlVtIslem.SqlKolonEkle(VeriOncekiKayit),
                                     SqlVtIslem.SqlKolonEkle(VeriSonrakiKayit),
                                     SqlVtIslem.SqlKolonEkle(KullaniciId),
                                     SqlVtIslem.SqlKolonEkle(KullaniciId)
                                     );
            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sSql;
            try
            {
                vtBaglan.CmdIslem.ExecuteNonQuery();
            }
            finally
            {
                // This runs whether or not the insert throws, so the connection opened above is
                // also released when the insert fails.
                vtBaglan.Close();
            }
        }
    }
}
