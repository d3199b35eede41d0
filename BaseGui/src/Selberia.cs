namespace BaseGui {
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Security.Principal;
    using DraveLia;
    using System.Linq;

    /// <summary>
    ///  Provides objects to contain build information and functions to
    ///  query Selberia and retrieve build information.
    /// </summary>
    public class Selberia {
        /// <summary>
        /// The build server queried by the functions of this class
        /// </summary>
        public static string server = "selberia-build.example";

        //------------------------------------------------------------------------
        /// <summary>
        /// Builds plus information about branches, job (name), firmware and FPGAs
        /// can be stored in these objects.
        /// </summary>
        /// <remarks>
        /// Builds plus information about jobs (names), firmware and FPGAs
        /// can be stored in these objects.
        /// </remarks>
        //------------------------------------------------------------------------
        public class Build {
            /// <summary>
            /// The different types of builds that can be returned by Selberia
            /// </summary>
            public enum Type {
                /// <summary>
                /// A normal build (to be purged after about 1 week)
                /// </summary>
                Normal,
                /// <summary>
                /// Build is marked as "KeepForever"
                /// </summary>
                KeepForever,
                /// <summary>
                /// Build is a release candidate ("RC:" string in release field)
                /// </summary>
                ReleaseCandidate,
                /// <summary>
                /// Build is a released product ("ECO:" string in release field"
                /// </summary>
                Release
            }

            /// <summary>
            /// The type of build
            /// </summary>
            public Type type;
            /// <summary>
            /// The job name
            /// </summary>
            public string job = "";   // Use same job names as Hudson
            /// <summary>
            /// The name of the branch
            /// </summary>
            public string branch = "";
            public bool timestampValid;
            /// <summary>
            /// Build timestamp (extract from build task output)
            /// </summary>
            public DateTime timestamp;
            /// <summary>
            /// Build number (see the Selberia system for more details of individual builds)
            /// </summary>
            public int buildNumber;
            /// <summary>
            /// Firmware version
            /// </summary>
            public string firmwareVersion = "";
            /// <summary>
            /// FPGA version
            /// </summary>
            public string fpgaVersion = "";
            /// <summary>
            /// Release notes for the build(starts with revision information from cvs update)
            /// </summary>
            public string releaseNotes = "";

            /// <summary>
            /// The release string for a build type of ReleaseCandidate or Release
            /// </summary>
            public string release = "";

            /// <summary>
            /// The ECO string for a build type of Release
            /// </summary>
            public string eco = "";
        }


        /// <summary>
        /// Branch names can be stored in objects of this type.
        /// </summary>
        public class Branch {
            public string name = "";
            /// <summary>
            /// Use Selberia settings for the name of the job/branch
            /// </summary>
            public string selberiaName = "";  // Use Hudson JobNames
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Returns the most recent build number for the job (branch) given via the
        /// job parameter (e.g. Firmware7040_Maintenance matches the master/main/trunk branch etc.)
        /// </summary>
        /// <param name="job">Selberia job name</param>
        /// <param name="buildNumber">Returned latest build number</param>
        /// <returns>True if successful, false otherwise (Selberia unavailable etc)</returns>
        //------------------------------------------------------------------------
        public static bool GetLatestBuildNumber(string job, out int buildNumber) {
            // buildNumber is -1 whenever the call returns false.
            int latestBuildNumber = -1;
            string response;

            buildNumber = latestBuildNumber;
            // Unescaped job name goes straight into the URL.
            if (Http.Get("http://" + server + ":8080/job/" + job + "/lastBuild/buildNumber", out response, false))
                return int.TryParse(response, out buildNumber);
            return false;
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Returns the first build number for the job (branch) given via the
        /// job parameter (not necessarily ever valid if earliest builds are purged)
        /// </summary>
        /// <param name="job">Selberia job name</param>
        /// <param name="buildNumber">Returned first build number</param>
        /// <returns>True if successful, false otherwise (Selberia unavailable etc)</returns>
        //------------------------------------------------------------------------
        public static bool GetFirstBuildNumber(string job, out int buildNumber) {
            int firstBuildNumber = -1;
            string response;

            buildNumber = firstBuildNumber;
            if (Http.Get("http://" + server + ":8080/job/" + job + "/firstBuild/buildNumber", out response, false))
                return int.TryParse(response, out buildNumber);
            return false;
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Obtains information about a build
        /// </summary>
        /// <param name="job">Job name</param>
        /// <param name="buildNumber">Build number</param>
        /// <param name="build">Build details</param>
        /// <returns>True if successful, false otherwise (Selberia unavailable etc)</returns>
        //------------------------------------------------------------------------
        public static bool GetBuild(string job, int buildNumber, string releaseNotesPrefix, string releaseNotesSuffix, out Build build) {
            bool ok = false;
            while (true) {
                build = new Build();
                build.job = job;
                build.buildNumber = buildNumber;
                int httpResponse;
                // 404 or 500 means the build does not exist: the result is true with build null,
                // and the other log URLs are skipped.
                ok = Http.Get("http://" + server + ":8080/job/" + job + "/" + buildNumber.ToString() + "/consoleFull" + releaseNotesSuffix, out build.releaseNotes, out httpResponse, false);
                if (ok)
                    build.releaseNotes = build.releaseNotes.Replace('\x1A', ' ');   // Replace junk with space
                else if (httpResponse == 404 || httpResponse == 500) {
                    ok = true;
                    build = null;
                }

                // Each fallback runs only when every earlier request failed for a reason other
                // than 404 or 500.
                if (!ok)
                    ok = Http.Get("http://" + server + ":8080/job/" + job + "/" + buildNumber.ToString() + "/consoleText", out build.releaseNotes, false);

                if (!ok)
                    ok = Http.Get("http://" + server + ":8080/job/" + job + "/" + buildNumber.ToString() + "/logText", out build.releaseNotes, false);

                // Type comes only from GetReleaseNumber, and its false result makes the whole call
                // false.
                if (ok && build != null)    // Always do this because we need type even if we got a timestamp
                    ok = GetReleaseNumber(job, buildNumber, ref build);

                if (!ok || build == null)
                    break;

                string[] r = build.releaseNotes.Split(new string[] { "\n" }, StringSplitOptions.None);
                // The first log line must be longer than 21 characters; from index 21 on it is
                // read as the build time.
                if (r.Length == 0 || r[0].Length <= 20 + 1)
                    break;

                string buildTime = r[0].Substring(20 + 1);
                // Removes a trailing ':' that would otherwise stop DateTime.TryParse.
                buildTime = buildTime.TrimEnd(':'); // Solves bugs when parsing log files
                build.timestampValid = DateTime.TryParse(buildTime, out build.timestamp);

                foreach (string l in r) {   // Search for example "Fr2000 00.11.11.01-RC6-22-005" or "00.11.11.01"
                    if (l.StartsWith(" " + releaseNotesPrefix + " ")) {
                        // The version starts after the leading space, the prefix and the space
                        // that follows it.
                        int tokenStart = releaseNotesPrefix.Length + 2;
                        int tokenEnd = l.IndexOf(' ', tokenStart);
                        if (tokenEnd == -1)
                            build.firmwareVersion = l.Substring(tokenStart);
                        else
                            build.firmwareVersion = l.Substring(tokenStart, tokenEnd - tokenStart);
                    }
                    else if (l.Contains(" APGA ")) {
                        int tokenStart = l.IndexOf(" APGA ") + " APGA ".Length;
                        int tokenEnd = l.IndexOf(' ', tokenStart);
                        if (tokenEnd == -1)
                            build.fpgaVersion = l.Substring(tokenStart);
                        else
                            build.fpgaVersion = l.Substring(tokenStart, tokenEnd - tokenStart);
                    }
                }
                break;
            }
            return ok;
        }

        /// <summary>
        /// Gets an XML document from Selberia on the parameters given.
        /// </summary>
        /// <param name="query">An XML query on a job/build combination</param>
        /// <returns>True if successful, false otherwise</returns>
        public static bool GetXml(string job, string query, out XmlDocument xmlDocument) {
            return Http.GetXml("http://" + server + ":8080/job/" + job + "/" + query, out xmlDocument, false);
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Gets release number and build type (Normal, KeepForever,
        /// ReleaseCandidate or Release)
        /// </summary>
        //------------------------------------------------------------------------
        public static bool GetReleaseNumber(string job, int buildNumber, ref Build build) {
            bool ok = false;
            try {
                string query = buildNumber.ToString() + "/api/xml?xpath=//keepLog&wrapper=node";
                XmlDocument xmlDocument;
                if (GetXml(job, query, out xmlDocument)) {
                    // With wrapper=node the keepLog results sit under a root "node" element.
                    XmlNode node = xmlDocument.SelectSingleNode("node");
                    build.type = Build.Type.Normal;
                    if (node != null) {
                        if (node.InnerText == "true")
                            build.type = Build.Type.KeepForever;
                        // ok is true only if the node is present; a missing node still leaves type
                        // Normal and returns false.
                        ok = true;
                    }

                    // Release details come from the description only for builds marked
                    // KeepForever.
                    if (build.type == Build.Type.KeepForever) {
                        node = xmlDocument.SelectSingleNode("node/description");
                        if (node != null) {
                            //remove \r\n
                            foreach (string s in node.InnerText.Split(new String[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)) {
                                string[] keyValue = s.Split(':');
                                // Lines with more than one ':' are skipped, since Split must give
                                // exactly two parts.
                                if (keyValue.Length == 2) {
                                    if ((keyValue[0].Trim().ToUpper()) == "RELEASE") {
                                        build.type = Build.Type.ReleaseCandidate;
                                        build.release = keyValue[1].Trim();
                                    }
                                    else if ((keyValue[0].Trim().ToUpper()) == "ECO") {
                                        // An ECO line overrides RELEASE whatever their order,
                                        // since each sets type; the later line decides the final
                                        // type.
                                        build.type = Build.Type.Release;
                                        build.eco = keyValue[1].Trim();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Net.WebException) {
            }
            catch (System.Xml.XmlException) {
            }
            return ok;
        }

        //========================================================================
        // Gets build branches from XML file.
        //========================================================================
        internal static bool TryLoadBranches(SqlCeWrapper.Products product, out Dictionary<string, Branch> branches,
                        out string branch, out string selberiaName,
                        out int maintenanceRelease, out int upTime, out int eco, out int internalMilestone, out string selberiaServerOverride) {

            bool ok = false;
            while (true) {
                branches = null;
                branch = "";

                selberiaName = "";
                maintenanceRelease = -1;
                upTime = -1;
                eco = -1;
                internalMilestone = -1;
                selberiaServerOverride = "";

                try {
                    XmlDocument xmlDocument;
                    if (GetXml("pooledTesting", "SVN.xml", out xmlDocument)) {
                        ok = (ParseBranches(product, xmlDocument, out branches, out branch, out selberiaName,
                                            out maintenanceRelease, out upTime, out eco, out internalMilestone, out selberiaServerOverride
                                         )
                             );
                        // Success also needs at least one branch and a current branch name.
                        if (ok)
                            ok = branches.Count > 0 && branch != "";
                    }
                }
                catch (System.Net.WebException) {   // if .Get() fails with a .Get() created web exception
                }
                // Single-pass loop; break is its only exit.
                break;
            }
            return ok;
        }

        //========================================================================
        // Gets build branches from XML source.
        //========================================================================
        internal static bool ParseBranches(SqlCeWrapper.Products product, XmlDocument xmlDocument, out Dictionary<string, Branch> branches,
                            out string branch, out string selberiaName, out int maintenanceRelease, out int upTime, out int eco, out int internalMilestone, out string selberiaServerOverride) {
            branches = new Dictionary<string, Branch>();

            branch = "";
            selberiaName = "";

            selberiaServerOverride = "";

            maintenanceRelease = -1;
            upTime = -1;
            eco = -1;
            internalMilestone = -1;

            bool releaseFound = false;

            string svnProductString = product.ToString();

            foreach (XmlNode node in xmlDocument.ChildNodes) {
                
                switch (node.Name) {
                    case "QAReleaseTest":
                        foreach (XmlNode qaNode in node.ChildNodes) {
                            switch (qaNode.Name) {
                                case "Product":
                                    foreach (XmlNode productNode in qaNode.ChildNodes) {
                                        // Throws NullReferenceException when a Name element lacks
                                        // a "type" or "selberia" attribute.
                                        if (productNode.Name == "Name" && productNode.Attributes["type"].Value == svnProductString) {
                                            // The product name is swapped for its Selberia name, so
                                            // Product must come before Branches for the lookup to
                                            // match.
                                            svnProductString = productNode.Attributes["selberia"].Value;
                                            break;
                                        }
                                    }
                                    break;
                                case "Branches":
                                    foreach (XmlNode branchesNode in qaNode.ChildNodes) {    // Pick out the one we want
                                        if (branchesNode.Name == svnProductString) {
                                            Branch branchStruct;
                                            foreach (XmlNode permittedBranches in branchesNode) {
                                                if (permittedBranches.Name == "LastStable") {
                                                    branchStruct = new Branch();
                                                    foreach (XmlAttribute attribute in permittedBranches.Attributes) {
                                                        switch (attribute.Name) {
                                                            case "Name":
                                                                branchStruct.name = attribute.Value;
                                                                break;
                                                            case "Project":
                                                                branchStruct.selberiaName = attribute.Value;
                                                                break;
                                                        }
                                                    }
                                                    // Dictionary.Add throws on a duplicate name, and two
                                                    // LastStable entries with no Name attribute both use
                                                    // "".
                                                    branches.Add(branchStruct.name, branchStruct);
                                                }
                                                else if (permittedBranches.Name == "VersionNumber") {
                                                    foreach (XmlAttribute attribute in permittedBranches.Attributes) {
                                                        string[] valueArray;
                                                        switch (attribute.Name) {
                                                            // Gets the following qw1000.eco.release to produce "7.2.3.19"
                                                            case "Release":
                                                                valueArray = attribute.Value.Split('.');
                                                                if (valueArray.Length == 4) {
                                                                    // The && chain stops at the first bad part, and the
                                                                    // later outputs keep their values from before.
                                                                    releaseFound = Int32.TryParse(valueArray[0], out maintenanceRelease)
                                                                                && Int32.TryParse(valueArray[1], out upTime)
                                                                                && Int32.TryParse(valueArray[2], out eco)
                                                                                && Int32.TryParse(valueArray[3], out internalMilestone);
                                                                }
                                                                else if (valueArray.Length == 3) {
                                                                    // Three parts leave eco at -1.
                                                                    releaseFound = Int32.TryParse(valueArray[0], out maintenanceRelease)
                                                                                && Int32.TryParse(valueArray[1], out upTime)
                                                                                && Int32.TryParse(valueArray[2], out internalMilestone);
                                                                }
                                                                break;
                                                            // Overriden by the following specific user
                                                            default:
                                                                string user = WindowsIdentity.GetCurrent().Name;
                                                                user = user.Replace("\\", "-");
                                                                // A matching user attribute overrides the Release
                                                                // numbers only if it comes after Release, and it
                                                                // never changes releaseFound.
                                                                if (attribute.Name.ToLower() == user.ToLower()) {
                                                                    valueArray = attribute.Value.Split('.');
                                                                    if (valueArray.Length == 4) {
                                                                        Int32.TryParse(valueArray[0], out maintenanceRelease);
                                                                        Int32.TryParse(valueArray[1], out upTime);
                                                                        Int32.TryParse(valueArray[2], out eco);
                                                                        Int32.TryParse(valueArray[3], out internalMilestone);
                                                                    }
                                                                    else if (valueArray.Length == 3) {
                                                                        Int32.TryParse(valueArray[0], out maintenanceRelease);
                                                                        Int32.TryParse(valueArray[1], out upTime);
                                                                        Int32.TryParse(valueArray[2], out internalMilestone);
                                                                    }
                                                                }
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                            //Set the current config branch
                                            foreach (XmlAttribute attribute in branchesNode.Attributes) {
                                                switch (attribute.Name) {
                                                    case "Name":
                                                        branch = attribute.Value;
                                                        break;
                                                    case "Project":
                                                        selberiaName = attribute.Value;
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }

            // With no Project attribute, the branch name is used as the Selberia name.
            if (selberiaName == "")
                selberiaName = branch;

            // Only a parsed Release attribute counts as success; branches alone do not.
            return releaseFound;
        }
    }
}
