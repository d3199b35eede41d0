using System;
using System.Net.Sockets;
using System.IO;

namespace DraveLia
{
	/// <summary>
	/// Reads the current time from internet time servers.
	/// </summary>
	public static class InternetTime
	{


        /// <summary>
        /// Time servers from this page:
        /// http://www.boulder.nist.gov/timefreq/service/time-servers.html
        /// </summary>
        private static string[] servers = {
		                                      "129.6.15.28",
		                                      "129.6.15.29",
		                                      "132.163.4.101",
		                                      "132.163.4.102",
		                                      "132.163.4.103",
		                                      "128.138.140.44",
		                                      "192.43.244.18",
		                                      "131.107.1.10",
		                                      "66.243.43.21",
		                                      "216.200.93.8",
		                                      "208.184.49.9",
		                                      "207.126.98.204",
		                                      "205.188.185.33"
		                                      };

        /// <summary>
        /// Used for error checking
        /// </summary>
        static string lastHost = "";


        /// <summary>
        /// Gets the current time from WWV server.
        /// </summary>
        /// <returns>True if one of the servers was able to respond</returns>
        public static bool GetTime(out DateTime time)
        {
            bool success = false;

            // Cleared first so it stays empty when every server fails.
            lastHost = "";

            time = DateTime.Now;

            // Servers are tried in array order, and the first valid answer wins.
            foreach (String server in servers)
            {
                // If all fail, time ends as DateTime.Now from the last attempt, in local time.
                if (GetTime(out time, server))
                {
                    success = true;
                    lastHost = server;
                    break;
                }
            }

            return success;
        }


        /// <summary>
        /// Gets the current time from WWV server.
        /// </summary>
        /// <returns>True if one of the servers was able to respond</returns>
        private static bool GetTime(out DateTime time, string host)
        {
            bool success = false;

            time = DateTime.Now;

            try
            {
                // this is what each line returned from the server looks like
                //  49499 05-07-03 13:12:24 00 1 0 498.3 UTC(NIST) *
                string gmtString;
                // Port 13 is the daytime service. The server sends its line and closes, which is
                // what ends ReadToEnd.
                StreamReader reader = new StreamReader(
                    new TcpClient(host, 13).GetStream()
                    );

                // Offsets from the sample line: index 0 is the leading character, 1–5 the day
                // number "49499", 7–14 "05-07-03", 16–23 the time, 30 a field that must be "0",
                // and 38–46 "UTC(NIST)". A shorter reply throws and is caught below as a failure.
                gmtString = reader.ReadToEnd();
                reader.Close();

                // We only want UTC and servers that are not having clock issues.
                if (gmtString.Substring(38, 9) == "UTC(NIST)" &&
                    gmtString.Substring(30, 1) == "0")
                {
                    int julianDate = int.Parse(gmtString.Substring(1, 5));

                    // split the dateTimeString into its string components
                    int year = int.Parse(gmtString.Substring(7, 2));
                    int month = int.Parse(gmtString.Substring(10, 2));
                    int day = int.Parse(gmtString.Substring(13, 2));
                    int hour = int.Parse(gmtString.Substring(16, 2));
                    int minute = int.Parse(gmtString.Substring(19, 2));
                    int second = int.Parse(gmtString.Substring(22, 2));

                    // If server has upgraded software to support 4 digit julian
                    if (julianDate >= 15020)
                    {
                        // The two-digit year gets its century from the day number: above 51544
                        // adds 2000 ("05" becomes 2005), otherwise 1900. Below 15020 no time is
                        // set and false is returned.
                        if (julianDate > 51544)
                        {
                            year += 2000;
                        }
                        else
                        {
                            year += 1900;
                        }

                        // Built with unspecified kind, which ToLocalTime treats as UTC.
                        // Out-of-range fields throw and are caught as a failure.
                        time = new DateTime(year, month, day, hour, minute, second).ToLocalTime();


                        success = true;
                    }
                }
            }
            catch (SocketException)
            {
                // not much we can do about it!  You can't reach the host
            }

            catch (Exception)
            {
                // do nothing - the server was probably too busy to reply
            }

            return success;

        }


	}

}
