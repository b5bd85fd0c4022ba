/*
 * Exercises VtIslem.VtLinaId in its four GalvarexIdIslemTuru modes on a scratch table rebuilt for
 * each run, and the LinaId service, which adds a row to the default schema's SERVISGRUPAD. Each
 * expected ID follows from the rows that earlier calls wrote, so the steps must run in this order.
 */
using System;
using System.Collections.Generic;
using ValleLio.Lib.CInterface;
using ValleLio.WS.Vt;
using Xunit;

namespace ValleLio.WS.Tests
{
    [Collection("Servis")]
    public class VtLinaIdTests
    {
        [Fact]
        public void LinaId_VarsayilanSemadaGrupAd()
        {
            // The MAX(ID) taken first limits the read to the row LinaId adds, which must get the
            // next ID.
            long onceki = TestVeri.Sayi("SELECT NVL(MAX(ID),0) FROM SERVISGRUPAD", "");
            ServisFixture.Kanal<ISrvGenelSV>("SrvGenelSV").LinaId();
            var satir = VtIslem.ExecuteReader("SELECT ID, AD, ACIKLAMA FROM SERVISGRUPAD WHERE ID > " + onceki, "");
            Assert.Single(satir.Rows);
            Assert.Equal(onceki + 1, Convert.ToInt64(satir.Rows[0]["ID"]));
            Assert.Equal("123", satir.Rows[0]["AD"]);
            Assert.Equal("321", satir.Rows[0]["ACIKLAMA"]);
        }

        /// <summary>
        /// ID is passed with the given value; GRUP and SIRA form the key only when grup is given,
        /// with SIRA last, and AD is the data written.
        /// </summary>
        static LinaIdReturn Id(GalvarexIdIslemTuru tur, long id, int? grup, object sira, string ad) =>
            VtIslem.VtLinaId("TST_LINAID", new LinaColumn { ColAd = "ID", ColValue = id }, tur,
                grup == null ? null : new List<LinaColumn> { new LinaColumn { ColAd = "GRUP", ColValue = grup }, new LinaColumn { ColAd = "SIRA", ColValue = sira } },
                new List<LinaColumn> { new LinaColumn { ColAd = "AD", ColValue = ad } }, ServisFixture.Kurum);

        static long Sayi(string where) => TestVeri.Sayi("SELECT COUNT(*) FROM TST_LINAID WHERE " + where);

        [Fact]
        public void VtLinaId_DortTur()
        {
            const string kurum = ServisFixture.Kurum;
            VtIslem.ExecuteNonQuery("DROP TABLE IF EXISTS TST_LINAID", kurum);
            VtIslem.ExecuteNonQuery("CREATE TABLE TST_LINAID (ID NUMBER(18), GRUP NUMBER(5), SIRA NUMBER(5), AD VARCHAR2(20))", kurum);
            // The seed row makes MAX(ID) 10 before the first call.
            VtIslem.ExecuteNonQuery("INSERT INTO TST_LINAID (ID, AD) VALUES (10, 'ILK')", kurum);

            // IdArttirKeyYok: MAX+1, whatever id is given.
            Assert.Equal(11, Id(GalvarexIdIslemTuru.IdArttirKeyYok, 999, null, null, "A").PkValue);
            Assert.Equal(1, Sayi("ID = 11 AND AD = 'A'"));

            // IdSabitKeyYok: the given id; nothing is written when it exists.
            Assert.Equal(50, Id(GalvarexIdIslemTuru.IdSabitKeyYok, 50, null, null, "B").PkValue);
            Assert.Equal(50, Id(GalvarexIdIslemTuru.IdSabitKeyYok, 50, null, null, "C").PkValue);
            Assert.Equal(1, Sayi("ID = 50"));
            Assert.Equal(1, Sayi("ID = 50 AND AD = 'B'"));

            // IdArttirKeyArttir: a new key is kept; an existing one gets its last column bumped within the group.
            var r1 = Id(GalvarexIdIslemTuru.IdArttirKeyArttir, 0, 7, 1, "D");
            Assert.Equal(51, r1.PkValue);
            Assert.Equal(1L, Convert.ToInt64(r1.UiValue));
            var r2 = Id(GalvarexIdIslemTuru.IdArttirKeyArttir, 0, 7, 1, "E");
            Assert.Equal(52, r2.PkValue);
            Assert.Equal(2L, Convert.ToInt64(r2.UiValue));
            Assert.Equal(1, Sayi("ID = 52 AND GRUP = 7 AND SIRA = 2 AND AD = 'E'"));

            // IdArttirKeySabit: the existing row's id, nothing written; a new key gets MAX+1.
            Assert.Equal(52, Id(GalvarexIdIslemTuru.IdArttirKeySabit, 0, 7, 2, "F").PkValue);
            Assert.Equal(0, Sayi("AD = 'F'"));
            Assert.Equal(53, Id(GalvarexIdIslemTuru.IdArttirKeySabit, 0, 8, 1, "G").PkValue);
            Assert.Equal(1, Sayi("ID = 53 AND GRUP = 8 AND SIRA = 1"));

            // A last key column of another type (here a decimal) is declared with a length, as PL/SQL requires.
            Assert.Equal(54, Id(GalvarexIdIslemTuru.IdArttirKeyArttir, 0, 9, 1m, "H").PkValue);
            // Seven rows: 10, 11, 50, 51, 52, 53 and 54.
            Assert.Equal(7, Sayi("1 = 1"));
            VtIslem.ExecuteNonQuery("DROP TABLE TST_LINAID", kurum);
        }
    }
}
