/*
 * Makes sure a LaserCapabilities table holds one row per Products value, with that value's integer
 * as Id and a display name as Name. SeedProducts walks a fixed list of value/name pairs and hands
 * each pair to UpsertProduct. UpsertProduct looks the Id up, inserts a missing row, rewrites a
 * Name that differs, and leaves a matching row alone. Running the seed again only changes rows
 * whose names have changed.
 */
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlServerCe;

namespace BaseGui
{
    public partial class SqlCeWrapper
    {
        /// <summary>
        /// Each call is keyed on its own Id, so the calls can run in any order. A second run over
        /// an already seeded table issues only SELECTs. To add a product, add one call with its
        /// enum value and the exact name to store.
        /// </summary>
        private void SeedProducts()
        {
            #region Laser Modes
            // The stored text is this second argument, not the enum identifier. It may differ from
            // the identifier, for example "Paladin Compact 1.45W" for PaladinCompact145.
            UpsertProduct(Products.Avia266, "Avia 266");
            UpsertProduct(Products.Avia355, "Avia 355");
            UpsertProduct(Products.Spartan, "Spartan");
            UpsertProduct(Products.Avia355_14, "Avia 355-14");
            UpsertProduct(Products.Mopa355, "MOPA 355");
            UpsertProduct(Products.Mopa532, "MOPA 532");
            UpsertProduct(Products.Avia532, "Avia 532");
            UpsertProduct(Products.VitesseDuo, "Vitesse Duo");
            UpsertProduct(Products.VitesseUno, "Vitesse Uno");
            UpsertProduct(Products.Avia355_10, "Avia 355-10");
            UpsertProduct(Products.Avia355_7, "Avia 355-7");
            UpsertProduct(Products.Avia355_X, "Avia 355-X");
            UpsertProduct(Products.ChameleonUltra, "ChameleonUltra");
            UpsertProduct(Products.VerdiV18, "VerdiV18");
            UpsertProduct(Products.Mopa266, "MOPA 266");
            UpsertProduct(Products.Talisker, "Talisker");
            UpsertProduct(Products.Avia355_5, "Avia 355-5");
            UpsertProduct(Products.Ptarmigan, "Ptarmigan");
            UpsertProduct(Products.MambaIR, "MambaIR");
            UpsertProduct(Products.Mamba532, "Mamba532");
            UpsertProduct(Products.Harmonics, "Harmonics");
            UpsertProduct(Products.Paladin, "Paladin");
            UpsertProduct(Products.View, "View");
            UpsertProduct(Products.Daytona355, "Daytona 355");
            UpsertProduct(Products.PowerMeterOnly, "Power Meter Only");
            UpsertProduct(Products.ChameleonXR, "ChameleonXR");
            UpsertProduct(Products.DaytonaSeed, "Daytona Seed");
            UpsertProduct(Products.DaytonaHead, "Daytona Head");
            UpsertProduct(Products.DaytonaFiber1, "Daytona Fiber1");
            UpsertProduct(Products.DaytonaFiber2, "Daytona Fiber2");
            UpsertProduct(Products.DaytonaHeadless, "Daytona Headless");
            UpsertProduct(Products.Daytona532, "Daytona 532");
            UpsertProduct(Products.DaytonaIR, "DaytonaIR");
            UpsertProduct(Products.QualeZa, "QualeZa");
            UpsertProduct(Products.PaladinCompact145, "Paladin Compact 1.45W");
            UpsertProduct(Products.Daytona266, "Daytona 266");
            UpsertProduct(Products.AviaNX355_55, "AviaNX 355_55");
            UpsertProduct(Products.AviaNX355_40, "AviaNX 355_40");
            UpsertProduct(Products.AviaNX355_30, "AviaNX 355_30");
            UpsertProduct(Products.AviaNX355_20, "AviaNX 355_20");
            UpsertProduct(Products.AviaNX355_10, "AviaNX 355_10");
            UpsertProduct(Products.Monaco, "Monaco");
            UpsertProduct(Products.AviaNX532_85, "AviaNX 532_85");
            UpsertProduct(Products.AviaNX532_65, "AviaNX 532_65");
            UpsertProduct(Products.AviaNX532_45, "AviaNX 532_45");
            UpsertProduct(Products.AviaNX532_36, "AviaNX 532_36");
            UpsertProduct(Products.AviaNX266_10, "AviaNX 266_10");
            UpsertProduct(Products.AviaNX1064_100, "AviaNX 1064_100");
            UpsertProduct(Products.AviaNX1064_50, "AviaNX 1064_50");
            UpsertProduct(Products.Highlight, "Highlight");
            UpsertProduct(Products.Highlight_D, "Highlight_D");
            UpsertProduct(Products.Highlight_FL, "Highlight_FL");
            UpsertProduct(Products.Highlight_FAP, "Highlight_FAP");
            UpsertProduct(Products.HyperNX, "HyperNX");
            UpsertProduct(Products.AviaLX355, "AviaLX355");
            UpsertProduct(Products.AviaNX355_25, "AviaNX 355_25");
            UpsertProduct(Products.Monaco_LPS, "Monaco_LPS");
            UpsertProduct(Products.Monaco_Seed, "Monaco_Seed");
            UpsertProduct(Products.OBIS_532, "OBIS_532");
            UpsertProduct(Products.C18, "C18");
            UpsertProduct(Products.MonacoHX, "Monaco HX");
            UpsertProduct(Products.MonacoHX_LPS, "Monaco_HX_LPS");
            UpsertProduct(Products.MonacoHX_Seed, "Monaco_HX_Seed");
            UpsertProduct(Products.MonacoHE, "Monaco_HE");
            UpsertProduct(Products.MonacoHE_LPS, "Monaco_HE_LPS");
            UpsertProduct(Products.MonacoHE_Seed, "Monaco_HE_Seed");
            UpsertProduct(Products.Capone, "Capone");
            UpsertProduct(Products.FendazaNextLaserSystem, "DilasNextLaserSystem");
            UpsertProduct(Products.G18, "G18");
            UpsertProduct(Products.GenesisCX, "GenesisCX");
            UpsertProduct(Products.AviaLX532, "AviaLX532");
            UpsertProduct(Products.C18Prime, "C18Prime");
            UpsertProduct(Products.MonacoLM, "MonacoLM");
            UpsertProduct(Products.MonacoLM_LPS, "MonacoLM_LPS");
            UpsertProduct(Products.MonacoLM_Seed, "MonacoLM_Seed");
            #endregion
        }
        /// <summary>
        /// Takes the row Id from the enum's integer value. For example, if the row for p already
        /// holds sProduct, nothing is written. If it holds any other string, an UPDATE replaces it.
        /// </summary>
        private void UpsertProduct(Products p, string sProduct)
        {
            // Holding syncRoot across the whole check-then-write keeps the SELECT and the INSERT
            // or UPDATE that follows it together against other code that locks the same object.
            lock (syncRoot)
            {
                // One command object is reused for the lookup and for the write. Each step resets
                // CommandText and the parameters before it runs.
                SqlCeCommand sql = new SqlCeCommand();
                sql.CommandText = "SELECT Id, Name FROM LaserCapabilities WHERE Id = @Id";
                // Clearing before every Add stops parameters from the previous statement staying
                // attached when the command is reused.
                sql.Parameters.Clear();
                sql.Parameters.Add("@Id", (int)p);
                // The result set stays open through the write below and is closed only after it.
                SqlCeResultSet rs = ExecuteReader(sql);
                // No row means this Id has never been seeded, so it gets a fresh row.
                if (false == rs.Read())
                {
                    sql.CommandText = "INSERT LaserCapabilities (Id,Name) Values(@Id,@Name)";
                    sql.Parameters.Clear();
                    sql.Parameters.Add("@Id", (int)p);
                    sql.Parameters.Add("@Name", sProduct);
                    sql.ExecuteNonQuery();
                }
                else
                {
                    // Ordinal 1 is Name because the SELECT lists Id first and Name second.
                    string t = rs.GetString(1);
                    // The comparison is ordinal and case-sensitive. A change in casing alone, such
                    // as "Mopa 355" versus "MOPA 355", still triggers an UPDATE.
                    if (t != sProduct)
                    {
                        sql.CommandText = "UPDATE LaserCapabilities SET Name = @Name WHERE Id = @Id";
                        sql.Parameters.Clear();
                        sql.Parameters.Add("@Name", sProduct);
                        sql.Parameters.Add("@Id", (int)p);
                        sql.ExecuteNonQuery();
                    }
                }
                // Runs on both the insert and the update paths, after the write has finished.
                rs.Close();
                rs.Dispose();
                sql.Dispose();
            }
        }
    }
}
