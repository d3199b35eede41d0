/*
 * Works out which laser product is connected. The uppercased reply to an identifying query is
 * matched against a chain of lookup strings, and the matching branch sends further parameter
 * queries through iSerial to refine the product. The results land in shared instance fields:
 * productID, serialNumber, softwareVersionString, softwareVersion, softwareVersionSuffix,
 * productDescription and UseHelpQuery. In each branch the required queries feed one success flag,
 * and a failure forces productID to Null at the end. UsingEP later reads UseHelpQuery together
 * with the connection mode. CheckConnectionRefused is separate: on an unconnected Vcom or RAP link
 * it reports a refusal banner once through the handler.
 */
using System;
using System.Windows.Forms;
using TXTextControl;
using DraveLia;
using System.Collections.Generic;
using CommsLibrary;
using System.Net.Sockets;
using df = CommsLibrary.MyFloat;
using ln = CommsLibrary.LaserSerialPort;

namespace BaseGui
{
    public partial class DataLogger
    {
        /// <summary>
        /// Look at what was returned for asq to identify the product family
        /// </summary>
        private void DetectProduct(string prompt)
        {
            // allQueriesOk gathers the result of every query a branch treats as required. If any one fails,
            // the check at the end resets productID to Null, even when a branch has already
            // assigned a product.
            bool allQueriesOk = true;
            // The reply is upper-cased once here, so every comparison of prompt below ignores
            // the case of the reply.
            prompt = prompt.ToUpper();
            // Branches are tried in order and the first match wins, so a reply never reaches two
            // branches. This branch and the later one that calls StartsWith on iSerial.promptText
            // match by prefix; the rest need an exact match. Fields that the chosen branch does
            // not write keep the values they had before this call.
            if (prompt.StartsWith(StringLookup.dgf(116626)))
            {
                // A failed version query clears allQueriesOk, but the code below still runs. The product is
                // then forced to Null at the end.
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                // The version string is parsed only when it is non-empty. A null or empty reply
                // leaves softwareVersion and softwareVersionSuffix as they were.
                if (!string.IsNullOrEmpty(softwareVersionString))
                {
                    // The non-empty check above guarantees Length - 1 is at least 0. For a version
                    // string such as "2.10b", c is 'b'.
                    char c = softwareVersionString[softwareVersionString.Length - 1];
                    if (char.IsLetter(c))
                    {
                        // The letter is appended to whatever softwareVersionSuffix already holds,
                        // not assigned over it.
                        softwareVersionSuffix += c.ToString();
                        // The trailing letter is dropped before the numeric part is parsed, so
                        // "2.10b" is parsed as "2.10". The result of df.TryParse is not checked.
                        df.TryParse(softwareVersionString.Substring(0, softwareVersionString.Length - 1), out softwareVersion);
                    }
                    else
                    {
                        df.TryParse(softwareVersionString, out softwareVersion);
                    }
                }

                // i is a scratch variable shared by the presence probes below. Only whether each
                // GetParam call succeeds is used; the value read into i never is.
                float i;
                // A successful probe on this key marks the product as ChameleonXR. The serial is
                // set to a fixed lookup string instead of being queried, and this probe does not
                // touch allQueriesOk.
                if (iSerial.GetParam(StringLookup.dgf(116708), out i))
                {
                    productID = SqlCeWrapper.Products.ChameleonXR;
                    serialNumber = StringLookup.dgf(116704);
                }
                else
                {
                    // Both probes are sent before anything is decided, so both queries go out even
                    // when the probe on the next line succeeds. Neither result feeds allQueriesOk.
                    bool Ktdata4Exists = iSerial.GetParam(StringLookup.dgf(116706), out i);
                    bool Ktdata14Exists = iSerial.GetParam(StringLookup.dgf(116719), out i);

                    // The decision table works like this. If this key answers, the product is a
                    // Vitesse: Duo when the first probe answered, otherwise Uno. If it does not
                    // answer, the first probe alone picks Verdi V18 or Verdi Duo, depending on the
                    // second probe. With no probes answering, the product is VerdiUno. The second
                    // probe's result only matters in the Verdi case.
                    if (iSerial.GetParam(StringLookup.dgf(116724), out i))
                    {
                        if (Ktdata4Exists)
                        {
                            productID = SqlCeWrapper.Products.VitesseDuo;
                        }
                        else
                        {
                            productID = SqlCeWrapper.Products.VitesseUno;
                        }
                    }
                    else if (Ktdata4Exists)
                    {
                        if (Ktdata14Exists)
                        {
                            productID = SqlCeWrapper.Products.VerdiV18;
                        }
                        else
                        {
                            productID = SqlCeWrapper.Products.VerdiDuo;
                        }
                    }
                    else
                    {
                        productID = SqlCeWrapper.Products.VerdiUno;
                    }
                    // A failed serial query leaves the product as identified but with an empty
                    // serial. It does not clear allQueriesOk.
                    if (iSerial.GetParam(StringLookup.dgf(116720), out serialNumber))
                    {
                        // The serial is lowercased before each of the three prefix tests, so the
                        // case of the reply does not matter on the serial side. A match on any of
                        // the three prefixes blanks the serial.
                        if (serialNumber.ToLower().StartsWith(StringLookup.dgf(116735)) ||
                            serialNumber.ToLower().StartsWith(StringLookup.dgf(116675)) ||
                            serialNumber.ToLower().StartsWith(StringLookup.dgf(116681)))
                        {
                            serialNumber = "";
                        }
                        else
                        {
                            // Only serials that pass the prefix tests go through TrimSerialNumber.
                            serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                        }
                    }
                    else
                    {
                        // Because serialNumber is an out argument, the failed call has already
                        // overwritten it. This line makes it empty.
                        serialNumber = "";
                    }
                }
            }
            else if (prompt == StringLookup.dgf(116683))
            {
                // This branch needs an exact match with the reply. The version and serial are
                // queried first, and only afterwards does a second query pick between the two
                // product families.
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                // allQueriesOk is checked right after the version query, so a failed query skips parsing. allQueriesOk
                // then stays false for the rest of the branch.
                if (allQueriesOk)
                {
                    // Strings longer than 10 characters are read as an 8-character lead followed
                    // by comma-separated fields. For example, "ABCDEFGH S3.40,x" becomes "S3.40,x"
                    // after Substring(8) and Trim. That splits into ["S3.40","x"], and trimming
                    // 'S' leaves "3.40" to parse.
                    if (softwareVersionString.Length > 10)
                    {
                        // softwareVersionString itself is replaced by the shortened text, so the
                        // stored string no longer holds its first 8 characters.
                        softwareVersionString = softwareVersionString.Substring(8).Trim();
                        string[] strs = softwareVersionString.Split(new char[] { ',' });
                        // GetUpperBound(0) > 0 requires at least two fields. A shortened string
                        // with no comma leaves softwareVersion unparsed.
                        if (strs.GetUpperBound(0) > 0)
                        {
                            // Trim removes 'S' characters only from the two ends of the field. An
                            // 'S' inside the field is kept.
                            strs[0] = strs[0].Trim(new char[] { 'S' });
                            df.TryParse(strs[0], out softwareVersion);
                        }
                    }
                    else if (softwareVersionString.Length > 1)
                    {
                        // Strings of 2 to 10 characters are parsed whole. A string of 0 or 1
                        // character is left unparsed.
                        df.TryParse(softwareVersionString, out softwareVersion);
                    }
                }
                // The serial query is always sent. If the version query already failed,
                // allQueriesOk stays false and the block below is skipped even when this query
                // succeeds.
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                if (allQueriesOk)
                {
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    // A trimmed serial equal to this lookup string is blanked. It is the same key
                    // ChameleonXR uses as its fixed serial.
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    float floa;
                    // Whether this float parameter answers decides the family: Mopa if it does,
                    // Avia if not. Both families then read the same integer code. If the code
                    // query fails, productID is left as it was and allQueriesOk stays true.
                    if (iSerial.GetParam(StringLookup.dgf(116702), out floa))
                    {
                        int num = -1;
                        if (iSerial.GetParam(StringLookup.dgf(116699), out num))
                        {
                            // softwareVersion here is whatever the parse above produced, or its
                            // earlier value if no parse ran. Below version 3.34, codes from 3
                            // upward shift by one. Code 3 at version 3.20 becomes 4 and maps to
                            // Mopa532, while at 3.40 it stays Mopa355. Code 6 at an old version
                            // becomes 7 and maps to Mopa266.
                            if (softwareVersion < 3.34 && num >= 3)
                            {
                                num += 1;
                            }
                            // Codes outside 0 to 7 after the shift, such as 8 or a negative value,
                            // match no case and leave productID unchanged.
                            switch (num)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                    {
                                        productID = SqlCeWrapper.Products.Mopa355;
                                        break;
                                    }
                                case 4:
                                case 5:
                                case 6:
                                    {
                                        productID = SqlCeWrapper.Products.Mopa532;
                                        break;
                                    }
                                case 7:
                                    {
                                        productID = SqlCeWrapper.Products.Mopa266;
                                        break;
                                    }
                            }
                        }
                    }
                    else
                    {
                        int num2 = -1;
                        if (iSerial.GetParam(StringLookup.dgf(116699), out num2))
                        {
                            // Codes 17 and anything above 21 match no case and leave productID
                            // unchanged. Code 11 first maps to Avia355_X here and can be promoted
                            // just below.
                            switch (num2)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                case 11:
                                case 12:
                                    {
                                        productID = SqlCeWrapper.Products.Avia355_X;
                                        break;
                                    }
                                case 14:
                                    {
                                        productID = SqlCeWrapper.Products.Avia355_14;
                                        break;
                                    }
                                case 15:
                                    {
                                        productID = SqlCeWrapper.Products.Avia355_10;
                                        break;
                                    }
                                case 16:
                                    {
                                        productID = SqlCeWrapper.Products.Avia355_7;
                                        break;
                                    }
                                case 5:
                                case 13:
                                    {
                                        productID = SqlCeWrapper.Products.Avia266;
                                        break;
                                    }
                                case 10:
                                case 18:
                                case 19:
                                case 20:
                                    {
                                        productID = SqlCeWrapper.Products.Avia532;
                                        break;
                                    }
                                case 21:
                                    {
                                        productID = SqlCeWrapper.Products.Avia355_5;
                                        break;
                                    }
                            }

                            // Code 11 is re-mapped by firmware version after the switch. At
                            // version 7.6 it ends as Avia355_14; at 7.5 it stays Avia355_X.
                            if (num2 == 11 && softwareVersion >= 7.573f)
                            {
                                productID = SqlCeWrapper.Products.Avia355_14;
                            }
                        }
                    }

                    // The result of this query does not affect allQueriesOk. A missing description is
                    // tolerated and blanked below.
                    iSerial.GetParam(StringLookup.dgf(116514), out productDescription);
                    // The description is kept only when its uppercased form starts with the lookup
                    // prefix. The stored value keeps its original case, and a null or non-matching
                    // description becomes an empty string.
                    if (productDescription == null || !productDescription.ToUpper().StartsWith(StringLookup.dgf(116526)))
                    {
                        productDescription = "";
                    }
                }
            }
            else if (prompt == StringLookup.dgf(116523))
            {
                // The non-short-circuit | makes sure both queries are always sent. The double
                // negation makes the block run only when both succeed, and each failure still
                // clears allQueriesOk.
                if (!(!(allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116542), out serialNumber)) |
                    !(allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString))))
                {
                    // The version sits in the third comma field. GetUpperBound(0) >= 2 requires at
                    // least three fields. For "a,b,7.2c", sv is "7.2c", 'c' is appended to the
                    // suffix and "7.2" is parsed.
                    string[] versionFields = softwareVersionString.Split(new char[] { ',' });
                    if (versionFields.GetUpperBound(0) >= 2)
                    {
                        string sv = versionFields[2];
                        // An empty third field skips the parse, leaving softwareVersion and the
                        // suffix unchanged.
                        if (sv != "")
                        {
                            char c = sv[sv.Length - 1];
                            if (char.IsLetter(c))
                            {
                                softwareVersionSuffix += c.ToString();
                                df.TryParse(sv.Substring(0, sv.Length - 1), out softwareVersion);
                            }
                            else
                            {
                                df.TryParse(sv, out softwareVersion);
                            }
                        }
                    }
                    // The product is set once both queries succeed, whether or not the version
                    // field could be parsed.
                    productID = SqlCeWrapper.Products.ChameleonUltra;
                }
            }
            else if (prompt == StringLookup.dgf(116538))
            {
                if (!(!(allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116542), out serialNumber)) |
                    !(allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString))))
                {
                    string[] versionFields = softwareVersionString.Split(new char[] { ',' });
                    // Same parse as the branch above, but the version is the sixth comma field.
                    // GetUpperBound(0) >= 5 requires at least six fields.
                    if (versionFields.GetUpperBound(0) >= 5)
                    {
                        string sv = versionFields[5];
                        if (sv != "")
                        {
                            char c = sv[sv.Length - 1];
                            if (char.IsLetter(c))
                            {
                                softwareVersionSuffix += c.ToString();
                                df.TryParse(sv.Substring(0, sv.Length - 1), out softwareVersion);
                            }
                            else
                            {
                                df.TryParse(sv, out softwareVersion);
                            }
                        }
                    }
                    // As in the branch above, the product does not depend on the version parse
                    // succeeding.
                    productID = SqlCeWrapper.Products.Talisker;
                }
            }
            else if (prompt == StringLookup.dgf(116492))
            {
                // The non-short-circuit & sends both queries every time. It has the same effect as
                // the double-negated | form used elsewhere: the block runs only when both succeed.
                // Neither value is parsed or trimmed in this branch.
                if ((allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString)) &
                    (allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116542), out serialNumber)))
                {
                    productID = SqlCeWrapper.Products.Ptarmigan;
                }
            }
            else if (prompt == StringLookup.dgf(116503))
            {
                // The block is entered only when both queries succeed. The version query comes
                // first here, unlike the branches above, so the queries go out in a different
                // order.
                if (!(!(allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString)) |
                    !(allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber))))
                {
                    // Same 8-character-lead parse as in the earlier branch, but there is no
                    // fallback for short strings. A version string of 10 characters or fewer
                    // leaves softwareVersion unchanged.
                    if (softwareVersionString.Length > 10)
                    {
                        softwareVersionString = softwareVersionString.Substring(8).Trim();
                        string[] strs = softwareVersionString.Split(new char[] { ',' });
                        if (strs.GetUpperBound(0) > 0)
                        {
                            strs[0] = strs[0].Trim(new char[] { 'S' });
                            df.TryParse(strs[0], out softwareVersion);
                        }
                    }
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    // The product is set whether or not the version string could be parsed.
                    productID = SqlCeWrapper.Products.MambaIR;
                }
            }
            else if (prompt == StringLookup.dgf(116510))
            {
                // Only the serial is queried here. A failure leaves allQueriesOk true, so productID keeps
                // whatever value it had.
                if (iSerial.GetParam(StringLookup.dgf(116577), out serialNumber))
                {
                    // The serial is stored untrimmed, and no version is read in this branch.
                    productID = SqlCeWrapper.Products.Harmonics;
                }
            }
            else if (prompt == StringLookup.dgf(116590))
            {
                /*
                 * Lets do all!
                 */
                if (iSerial.GetParam(StringLookup.dgf(116599), out ktAll))
                {
                    // The single reply holds many values separated by '|'. GetUpperBound(0) >= 22
                    // requires at least 23 fields. With fewer fields, ktAll still holds the reply,
                    // but ktAllTime, serialNumber and productID are not updated.
                    string[] ktAllSplit = ktAll.Split(new char[] { '|' });
                    if (ktAllSplit.GetUpperBound(0) >= 22)
                    {
                        // We have received all the kt bytes for later reuse
                        ktAllTime = System.DateTime.Now;

                        // Field 0 is used as the serial exactly as received, without
                        // TrimSerialNumber. No version is read from this reply.
                        serialNumber = ktAllSplit[0];
                        // Field 22 is trimmed before the prefix test. A match selects
                        // PaladinCompact145; anything else, including an empty field, selects
                        // Paladin.
                        if (ktAllSplit[22].Trim().StartsWith(StringLookup.dgf(116606)))
                        {
                            productID = SqlCeWrapper.Products.PaladinCompact145;
                        }
                        else
                        {
                            productID = SqlCeWrapper.Products.Paladin;
                        }
                    }
                }
            }
            else if (prompt == StringLookup.dgf(116603))
            {
                if ((allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString)) &
                    (allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber)))
                {
                    // The version is split on both ',' and ':'. A reply such as "tag:1.23,x"
                    // therefore splits into three fields.
                    var sep = new char[] { ',', ':' };
                    string[] versionFields = softwareVersionString.Split(sep);
                    // GetUpperBound(0) > 1 requires at least three fields, and field 0 must equal
                    // the lookup tag before field 1 is parsed. A two-field reply like "tag:1.23"
                    // is not parsed.
                    if (versionFields.GetUpperBound(0) > 1 &&
                        versionFields[0] == StringLookup.dgf(116545))
                    {
                        df.TryParse(versionFields[1], out softwareVersion);
                    }

                    // The serial is trimmed and blanked only after both queries have succeeded.
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    productID = SqlCeWrapper.Products.View;
                }
            }
            else if (prompt == StringLookup.dgf(116556) || prompt == StringLookup.dgf(116565))
            {
                /*
                 * Daytona!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                // A failed version or serial query clears allQueriesOk here. The later description test then
                // cannot bring it back, and the product ends as Null.
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);

                // Daytona355 is the default. The description test below may replace it with
                // another variant, and the final check replaces it with Null when any query
                // failed.
                productID = SqlCeWrapper.Products.Daytona355;
                // This local variable hides the productDescription field inside this branch, so
                // the description read here is not stored on the instance.
                string productDescription;
                // The description query also feeds allQueriesOk, so a failure here ends the
                // detection as Null.
                if (allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116514), out productDescription))
                {
                    var sep1 = new char[] { ',', ':' };
                    string[] versionFields = softwareVersionString.Split(sep1);
                    // Like View, this needs at least three fields, while the Seed, Head and Fiber
                    // branches below accept two.
                    if (versionFields.GetUpperBound(0) > 1 && versionFields[0] == StringLookup.dgf(116545))
                    {
                        df.TryParse(versionFields[1], out softwareVersion);
                    }

                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }

                    productID = SqlCeWrapper.Products.Daytona355;
                    // The first matching prefix wins. A description matching none of the three
                    // prefixes keeps Daytona355.
                    if (productDescription.StartsWith(StringLookup.dgf(116574)))
                    {
                        productID = SqlCeWrapper.Products.Daytona532;
                    }
                    else if (productDescription.StartsWith(StringLookup.dgf(116570)))
                    {
                        productID = SqlCeWrapper.Products.DaytonaIR;
                    }
                    else if (productDescription.StartsWith(StringLookup.dgf(114854)))
                    {
                        productID = SqlCeWrapper.Products.Daytona266;
                    }
                }
            }
            else if (prompt == StringLookup.dgf(114850) || prompt == StringLookup.dgf(114869))
            {
                /*
                 * Daytona Seed!
                 */
                if (allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString))
                {
                    // The Seed, Head, Fiber and Headless branches share one shape. A single
                    // version query, combined into allQueriesOk, gates the product, and the serial
                    // is set to a fixed lookup string instead of being queried.
                    var sep2 = new char[] { ',', ':' };
                    string[] versionFields = softwareVersionString.Split(sep2);
                    // GetUpperBound(0) >= 1 accepts two fields, so "tag:2.5" splits into
                    // ["tag","2.5"] and "2.5" is parsed. Field 0 must match this branch's own tag.
                    if (versionFields.GetUpperBound(0) >= 1 && versionFields[0] == StringLookup.dgf(114872))
                    {
                        df.TryParse(versionFields[1], out softwareVersion);
                    }

                    // The product is set once the version query succeeds, even if field 0 did not
                    // match and nothing was parsed.
                    productID = SqlCeWrapper.Products.DaytonaSeed;
                    serialNumber = StringLookup.dgf(114875);
                }
            }
            else if (prompt == StringLookup.dgf(114823) || prompt == StringLookup.dgf(114826))
            {
                /*
                 * Daytona Head!
                 */
                if (allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString))
                {
                    var sep3 = new char[] { ',', ':' };
                    string[] versionFields = softwareVersionString.Split(sep3);
                    // Same two-field rule as the Seed branch, with this branch's own tag for field
                    // 0.
                    if (versionFields.GetUpperBound(0) >= 1 && versionFields[0] == StringLookup.dgf(114845))
                    {
                        df.TryParse(versionFields[1], out softwareVersion);
                    }

                    productID = SqlCeWrapper.Products.DaytonaHead;
                    serialNumber = StringLookup.dgf(114875);
                }
            }
            else if (prompt == StringLookup.dgf(114840) || prompt == StringLookup.dgf(114924))
            {
                /*
                 * Daytona Fiber 1!
                 */
                if (allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString))
                {
                    var sep4 = new char[] { ',', ':' };
                    string[] versionFields = softwareVersionString.Split(sep4);
                    // Same parse again, with its own tag. The Fiber 2 and Headless branches below
                    // both compare field 0 against key 114900.
                    if (versionFields.GetUpperBound(0) >= 1 && versionFields[0] == StringLookup.dgf(114928))
                    {
                        df.TryParse(versionFields[1], out softwareVersion);
                    }

                    productID = SqlCeWrapper.Products.DaytonaFiber1;
                    serialNumber = StringLookup.dgf(114875);
                }
            }
            else if (prompt == StringLookup.dgf(114940) || prompt == StringLookup.dgf(114880))
            {
                /*
                 * Daytona Fiber 2!
                 */
                if (allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString))
                {
                    var sep5 = new char[] { ',', ':' };
                    string[] versionFields = softwareVersionString.Split(sep5);
                    // This tag key is shared with the Headless branch, so field 0 is compared
                    // against the same string in both.
                    if (versionFields.GetUpperBound(0) >= 1 && versionFields[0] == StringLookup.dgf(114900))
                    {
                        df.TryParse(versionFields[1], out softwareVersion);
                    }

                    productID = SqlCeWrapper.Products.DaytonaFiber2;
                    serialNumber = StringLookup.dgf(114875);
                }
            }
            else if (prompt == StringLookup.dgf(114896))
            {
                /*
                 * Daytona Headless
                 */
                if (allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString))
                {
                    var sep6 = new char[] { ',', ':' };
                    string[] versionFields = softwareVersionString.Split(sep6);
                    // Uses the same tag key as Fiber 2; only the prompt key differs.
                    if (versionFields.GetUpperBound(0) >= 1 && versionFields[0] == StringLookup.dgf(114900))
                    {
                        df.TryParse(versionFields[1], out softwareVersion);
                    }

                    productID = SqlCeWrapper.Products.DaytonaHeadless;
                    serialNumber = StringLookup.dgf(114875);
                }
            }
            else if (prompt == StringLookup.dgf(114905))
            {
                /*
                * QualeZa
                */
                if (!(!(allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116542), out serialNumber)) |
                    !(allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString))))
                {
                    // Both queries go out every time, and the values are stored as returned,
                    // without parsing or trimming.
                    productID = SqlCeWrapper.Products.QualeZa;
                }
            }
            else if (prompt == StringLookup.dgf(114721) || prompt == StringLookup.dgf(114730))
            {
                /*
                 * Avia NX!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                // All three queries are sent regardless of earlier failures, and each one feeds
                // allQueriesOk.
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                // 100 is the starting power. It only changes if the power query succeeds or the
                // fallback below finds a second '-' field.
                int nPower = 100;
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116514), out productDescription);
                // If the power query fails, the power is taken from the description instead.
                if (!iSerial.GetParam(StringLookup.dgf(114748), out nPower))
                {
                    nPower = 100;
                    // This uses productDescription before allQueriesOk is checked. If the description query
                    // failed, the value here is whatever the query left behind.
                    string[] temp_split = productDescription.Split(new char[] { '-' });
                    // Only the text between the first and second '-' is used. For "ABC-40-X" the
                    // split gives ["ABC","40","X"] and nPower becomes 40. A description with no
                    // '-' keeps 100.
                    if (temp_split.Length > 1)
                    {
                        // int.TryParse sets nPower to 0 when the field is not a number, which
                        // drops the product into the lowest power tier.
                        int.TryParse(temp_split[1], out nPower);
                    }
                }
                // The serial, wavelength and product are worked out only when all three required
                // queries succeeded. The power probe never counts toward allQueriesOk.
                if (allQueriesOk)
                {
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }

                    // wavelength stays -1 only until int.TryParse below writes it, which sets 0 on
                    // failure.
                    int wavelength = -1;
                    string temp;
                    // The wavelength is read from the description only when it starts with this
                    // prefix; otherwise the cachedProductName field is used.
                    if (productDescription.StartsWith(StringLookup.dgf(114693)))
                        temp = productDescription;
                    else
                        temp = cachedProductName;

                    // Characters from index 8 on are taken as the wavelength text, so the chosen
                    // string is expected to be at least 8 characters long.
                    string temp_wavelength = temp.Substring(8);
                    // When this marker is present, the text is cut at the first '-'. For example,
                    // "355-40" becomes "355".
                    if (temp_wavelength.Contains(StringLookup.dgf(114702)))
                    {
                        temp_wavelength = temp_wavelength.Substring(0, temp_wavelength.IndexOf('-'));
                    }

                    // Text that is not a whole number gives 0, which matches no wavelength below
                    // and falls to the default product.
                    int.TryParse(temp_wavelength, out wavelength);

                    // Power thresholds are tested from highest to lowest, so the first one met
                    // wins. For 355, nPower 45 gives AviaNX355_40, and the default of 100 gives
                    // AviaNX355_55.
                    if (wavelength == 355)
                    {
                        if (nPower >= 55)
                            productID = SqlCeWrapper.Products.AviaNX355_55;
                        else if (nPower >= 40)
                            productID = SqlCeWrapper.Products.AviaNX355_40;
                        else if (nPower >= 30)
                            productID = SqlCeWrapper.Products.AviaNX355_30;
                        else if (nPower >= 25)
                            productID = SqlCeWrapper.Products.AviaNX355_25;
                        else if (nPower >= 20)
                            productID = SqlCeWrapper.Products.AviaNX355_20;
                        else
                            productID = SqlCeWrapper.Products.AviaNX355_10;
                    }
                    else if (wavelength == 532)
                    {
                        // For 532, nPower 70 meets 65 but not 85, giving AviaNX532_65. Anything
                        // below 45 gives AviaNX532_36.
                        if (nPower >= 85)
                            productID = SqlCeWrapper.Products.AviaNX532_85;
                        else if (nPower >= 65)
                            productID = SqlCeWrapper.Products.AviaNX532_65;
                        else if (nPower >= 45)
                            productID = SqlCeWrapper.Products.AviaNX532_45;
                        else
                            productID = SqlCeWrapper.Products.AviaNX532_36;
                    }
                    else if (wavelength == 266)
                    {
                        productID = SqlCeWrapper.Products.AviaNX266_10;
                    } 
                    else if (wavelength == 1064)
                    {
                        // For 1064, power 70 or more selects AviaNX1064_100 and anything lower
                        // AviaNX1064_50. A 266 wavelength ignores power.
                        if (nPower >= 70)
                            productID = SqlCeWrapper.Products.AviaNX1064_100;
                        else
                            productID = SqlCeWrapper.Products.AviaNX1064_50;
                    }
                    else
                    {
                        // Any other wavelength, including 0 from a failed parse, gives
                        // AviaNX355_40 whatever the power.
                        productID = SqlCeWrapper.Products.AviaNX355_40;
                    }

                    // DetectProduct never sets UseHelpQuery to false, so once any branch sets it,
                    // it stays true across later detections. UsingEP reads it in VcomEP mode.
                    UseHelpQuery = true;
                }
            }
            else if (prompt == StringLookup.dgf(114696) || prompt == StringLookup.dgf(114705))
            {
                /*
                 * Avia LX!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116514), out productDescription);
                if (allQueriesOk)
                {
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }

                    int Miserele;
                    // The && means the value is compared only after a successful query. A failed
                    // query or any value other than 532 gives AviaLX355, and the query never
                    // touches allQueriesOk.
                    if (iSerial.GetParam(StringLookup.dgf(114714), out Miserele) && Miserele == 532)
                    {
                        productID = SqlCeWrapper.Products.AviaLX532;
                    }
                    else
                    {
                        productID = SqlCeWrapper.Products.AviaLX355;
                    }
                    UseHelpQuery = true;
                }
            }
            else if (prompt == StringLookup.dgf(114786))
            {
                /*
                 * Monaco!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116514), out productDescription);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                if (allQueriesOk)
                {
                    // Three characters are removed starting at the first occurrence of the lookup
                    // string. Later occurrences are left alone.
                    if (productDescription.Contains(StringLookup.dgf(114794)))
                    {
                        productDescription = productDescription.Remove(productDescription.IndexOf(StringLookup.dgf(114794)), 3);
                    }
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    productID = SqlCeWrapper.Products.Monaco;
                    // A serial equal to this lookup string sends the detection to a second serial
                    // query. Success there selects the _LPS variant; if that serial also equals
                    // the lookup string, a third query can select the _Seed variant.
                    if (serialNumber == StringLookup.dgf(114806))
                    {
                        // These fallback queries do not feed allQueriesOk. Because serialNumber is
                        // an out argument, a failed call still overwrites it, and the overwritten
                        // value is not trimmed.
                        if (iSerial.GetParam(StringLookup.dgf(114814), out serialNumber))
                        {
                            productID = SqlCeWrapper.Products.Monaco_LPS;
                            serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                            if (serialNumber == StringLookup.dgf(116704))
                            {
                                serialNumber = "";
                            }
                            if (serialNumber == StringLookup.dgf(114806))
                            {
                                // This third-level serial is trimmed and blanked just like the
                                // first two.
                                if (iSerial.GetParam(StringLookup.dgf(114757), out serialNumber))
                                {
                                    productID = SqlCeWrapper.Products.Monaco_Seed;
                                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                                    if (serialNumber == StringLookup.dgf(116704))
                                    {
                                        serialNumber = "";
                                    }
                                }
                            }
                        }
                    }

                    // UseHelpQuery is set whichever of the three Monaco variants was chosen.
                    UseHelpQuery = true;
                }
            }
            else if (prompt == StringLookup.dgf(114754))
            {
                /*
                 * Monaco HX!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116514), out productDescription);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                if (allQueriesOk)
                {
                    // The HX and HE branches repeat the Monaco logic line for line, differing only
                    // in the product values they assign.
                    if (productDescription.Contains(StringLookup.dgf(114794)))
                    {
                        productDescription = productDescription.Remove(productDescription.IndexOf(StringLookup.dgf(114794)), 3);
                    }
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    productID = SqlCeWrapper.Products.MonacoHX;
                    // Same three-level serial fallback as Monaco, assigning the HX variants.
                    if (serialNumber == StringLookup.dgf(114806))
                    {
                        if (iSerial.GetParam(StringLookup.dgf(114814), out serialNumber))
                        {
                            productID = SqlCeWrapper.Products.MonacoHX_LPS;
                            serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                            if (serialNumber == StringLookup.dgf(116704))
                            {
                                serialNumber = "";
                            }
                            if (serialNumber == StringLookup.dgf(114806))
                            {
                                if (iSerial.GetParam(StringLookup.dgf(114757), out serialNumber))
                                {
                                    productID = SqlCeWrapper.Products.MonacoHX_Seed;
                                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                                    if (serialNumber == StringLookup.dgf(116704))
                                    {
                                        serialNumber = "";
                                    }
                                }
                            }
                        }
                    }

                    UseHelpQuery = true;
                }
            }
            else if (prompt == StringLookup.dgf(114772))
            {
                /*
                 * Monaco HE!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116514), out productDescription);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                if (allQueriesOk)
                {
                    if (productDescription.Contains(StringLookup.dgf(114794)))
                    {
                        productDescription = productDescription.Remove(productDescription.IndexOf(StringLookup.dgf(114794)), 3);
                    }
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    productID = SqlCeWrapper.Products.MonacoHE;
                    if (serialNumber == StringLookup.dgf(114806))
                    {
                        if (iSerial.GetParam(StringLookup.dgf(114814), out serialNumber))
                        {
                            productID = SqlCeWrapper.Products.MonacoHE_LPS;
                            serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                            if (serialNumber == StringLookup.dgf(116704))
                            {
                                serialNumber = "";
                            }
                            if (serialNumber == StringLookup.dgf(114806))
                            {
                                if (iSerial.GetParam(StringLookup.dgf(114757), out serialNumber))
                                {
                                    productID = SqlCeWrapper.Products.MonacoHE_Seed;
                                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                                    if (serialNumber == StringLookup.dgf(116704))
                                    {
                                        serialNumber = "";
                                    }
                                }
                            }
                        }
                    }

                    UseHelpQuery = true;
                }
            }
            else if (prompt == StringLookup.dgf(114782))
            {
                /*
                 * Monaco LM!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116514), out productDescription);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                if (allQueriesOk)
                {
                    // Unlike the other Monaco branches, LM leaves the description unchanged; only
                    // the serial is trimmed and blanked.
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    productID = SqlCeWrapper.Products.MonacoLM;
                    // Same three-level serial fallback, assigning the LM variants.
                    if (serialNumber == StringLookup.dgf(114806))
                    {
                        if (iSerial.GetParam(StringLookup.dgf(114814), out serialNumber))
                        {
                            productID = SqlCeWrapper.Products.MonacoLM_LPS;
                            serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                            if (serialNumber == StringLookup.dgf(116704))
                            {
                                serialNumber = "";
                            }
                            if (serialNumber == StringLookup.dgf(114806))
                            {
                                if (iSerial.GetParam(StringLookup.dgf(114757), out serialNumber))
                                {
                                    productID = SqlCeWrapper.Products.MonacoLM_Seed;
                                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                                    if (serialNumber == StringLookup.dgf(116704))
                                    {
                                        serialNumber = "";
                                    }
                                }
                            }
                        }
                    }

                    UseHelpQuery = true;
                }
            }
            else if (prompt == StringLookup.dgf(115104))
            {
                /*
                 * Hyper NX!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116632), out softwareVersionString);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116514), out productDescription);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                if (allQueriesOk)
                {
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    // Hyper NX has no variants: once all three queries succeed, the product is
                    // fixed.
                    productID = SqlCeWrapper.Products.HyperNX;
                    UseHelpQuery = true;
                }
            }
            else if (iSerial.promptText.ToUpper() == StringLookup.dgf(115113))
            {
                /*
                 * Highlight!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116514), out productDescription);
                // From here on the branches test iSerial.promptText, uppercased, rather than the
                // prompt argument. This one reads only the description and serial, so
                // softwareVersionString is left untouched.
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                if (allQueriesOk)
                {
                    // A null description is replaced by an empty string so the EndsWith tests
                    // below can run on it. An empty description falls through to plain Highlight.
                    if (productDescription == null)
                    {
                        productDescription = "";
                    }

                    // The first matching suffix wins, tested in the order FL, D, FAP.
                    if (productDescription.EndsWith(StringLookup.dgf(115132)))
                    {
                        productID = SqlCeWrapper.Products.Highlight_FL;
                    }
                    else if (productDescription.EndsWith(StringLookup.dgf(115135)))
                    {
                        productID = SqlCeWrapper.Products.Highlight_D;
                    }
                    else if (productDescription.EndsWith(StringLookup.dgf(115129)))
                    {
                        productID = SqlCeWrapper.Products.Highlight_FAP;
                    }
                    else
                    {
                        productID = SqlCeWrapper.Products.Highlight;
                    }

                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    UseHelpQuery = true;
                }
            }
            else if (iSerial.promptText.ToUpper().StartsWith(StringLookup.dgf(115077)))
            {
                /*
                 * C18, OBIS 532!
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115074), out serialNumber);
                // This branch uses different keys for serial, description and version than the
                // branches above. Because it tests a prefix and comes before the exact C18, G18,
                // GenesisCX and Capone tests, a promptText starting with this prefix is handled
                // here even if it equals one of those strings.
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115089), out productDescription);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115175), out softwareVersionString);
                if (allQueriesOk)
                {
                    productID = SqlCeWrapper.Products.OBIS_532;
                }
            }
            else if (iSerial.promptText.ToUpper() == StringLookup.dgf(115170))
            {
                /*
                 * C18
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115074), out serialNumber);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115089), out productDescription);
                // An empty serial is replaced by this lookup string, but only when both queries
                // succeeded. It is the same string the Monaco branches treat as a reason to query
                // another serial.
                if(allQueriesOk && serialNumber == "")
                {
                    serialNumber = StringLookup.dgf(114806);
                }

                // The result of this firmware probe does not affect allQueriesOk. A firmware string that
                // contains the marker means C18Prime; otherwise a separate version query is
                // required and counts toward allQueriesOk.
                if (iSerial.GetParam(StringLookup.dgf(116632), out string firmwareString) &&
                    firmwareString.Contains(StringLookup.dgf(115183)))
                {
                    softwareVersionString = firmwareString;
                    // softwareVersionString is taken from the probe even when allQueriesOk is false. The
                    // product is then still forced to Null.
                    if (allQueriesOk)
                    {
                        productID = SqlCeWrapper.Products.C18Prime;
                        UseHelpQuery = true;
                    }
                }
                else
                {
                    // This version query uses the key shared with the OBIS, G18 and GenesisCX
                    // branches, not the version key used earlier in this branch.
                    allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115175), out softwareVersionString);
                    if (allQueriesOk)
                    {
                        productID = SqlCeWrapper.Products.C18;
                    }
                }
            }
            else if (iSerial.promptText.ToUpper() == StringLookup.dgf(115179))
            {
                /*
                * G18
                */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115074), out serialNumber);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115089), out productDescription);
                // G18 and GenesisCX have the same shape: three required queries, then a fixed
                // product with no parsing.
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115175), out softwareVersionString);
                if (allQueriesOk)
                {
                    productID = SqlCeWrapper.Products.G18;
                }
            }
            else if (iSerial.promptText.ToUpper() == StringLookup.dgf(115184))
            {
                /*
                 * GenesisCX
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115074), out serialNumber);
                // The three queries here use the same keys as G18; only the promptText match
                // differs.
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115089), out productDescription);
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(115175), out softwareVersionString);
                if (allQueriesOk)
                {
                    productID = SqlCeWrapper.Products.GenesisCX;
                }
            }
            else if (iSerial.promptText.ToUpper() == StringLookup.dgf(115195))
            {
                /*
                 * Capone
                 */
                allQueriesOk &= iSerial.GetParam(StringLookup.dgf(116689), out serialNumber);
                if (allQueriesOk)
                {
                    // The description is a fixed lookup string rather than a query, and no version
                    // is read.
                    productDescription = StringLookup.dgf(115139);
                    productID = SqlCeWrapper.Products.Capone;
                    serialNumber = sqlCe.TrimSerialNumber(serialNumber);
                    if (serialNumber == StringLookup.dgf(116704))
                    {
                        serialNumber = "";
                    }
                    UseHelpQuery = true;
                }
            }
            else
            {
                // An unrecognised reply and prompt always ends as Null. allQueriesOk stays true here, so only
                // this assignment applies.
                productID = SqlCeWrapper.Products.Null;
            }
            // This runs after every branch. Any required query that failed overrides whatever
            // product the branch chose.
            if (!allQueriesOk)
            {
                productID = SqlCeWrapper.Products.Null;
            }
        }

        /// <summary>
        /// Looks for a refusal banner on the IP port and reports it once.
        /// </summary>
        private void CheckConnectionRefused()
        {
            // Nothing happens while the port reports connected, or in any mode other than Vcom and
            // RAP.
            if (!ipPort.connected)
                switch (connectionMode)
                {
                    case ConnectionModes.Vcom:
                    case ConnectionModes.RAP:
                        // The banner is checked for the refusal marker with a case-sensitive
                        // Contains.
                        if (ipPort.bannerText.Contains(StringLookup.dgf(115146))) 
                        {
                            if (connectionRefusedHandler != null)
                                connectionRefusedHandler();
                            // The banner is cleared whether or not a handler is registered, so the
                            // same refusal is not reported again on the next call.
                            ipPort.bannerText = "";
                        }
                        break;

                    default: return; 
                }
        }

        /// <summary>
        /// Returns whether the current connection uses EP. Vcom and RAP always do; for the other
        /// modes the answer depends on state set elsewhere.
        /// </summary>
        public bool UsingEP()
        {
            switch (connectionMode)
            {
                case ConnectionModes.Vcom:
                case ConnectionModes.RAP:
                    return true;

                default:
                    // VcomEP counts only after a detection branch has set UseHelpQuery.
                    if (connectionMode == ConnectionModes.VcomEP && UseHelpQuery)
                        return true;
                    // In Serial mode, serialPort is cast to SerialCom, so it must hold a SerialCom
                    // there. The check is true when UseChecksums, read as an integer, is 3 or
                    // more; every other mode returns false.
                    if (connectionMode == ConnectionModes.Serial)
                        return (int)((SerialCom)serialPort).UseChecksums >= 3;
                    return false;
            }
        }
    }
}
