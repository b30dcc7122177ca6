/*
 * Reads a .sln file line by line and keeps, in file order, the name and relative path of each
 * Project line whose type is not the solution-folder type.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    /// <summary>
    /// The projects listed in a Visual Studio solution (.sln) file, solution folders left out.
    /// </summary>
    class Solution
    {
        public class Project
        {
            public string ProjectName { get; set; }
            public string RelativePath { get; set; }
        }

        /// <summary>
        /// Project type of solution folders; compared without regard to case.
        /// </summary>
        private const string SolutionFolderType = "{2150E333-8FDC-42A3-9474-1A3956D46DE8}";
        // e.g. Project("{FAE04EC0-...}") = "HMI", "HMI\HMI.csproj", "{GUID}"
        private static readonly Regex ProjectLine = new Regex("^Project\\(\"(?<type>[^\"]*)\"\\)\\s*=\\s*\"(?<name>[^\"]*)\"\\s*,\\s*\"(?<path>[^\"]*)\"");

        public List<Project> Projects { get; private set; }

        public Solution(string filename)
        {
            Projects = new List<Project>();
            foreach (string line in File.ReadAllLines(filename))
            {
                // Lines are trimmed first, so indented Project lines match; lines that don't start
                // with Project( are skipped, and duplicate entries are kept.
                Match match = ProjectLine.Match(line.Trim());
                if (match.Success && string.Compare(match.Groups["type"].Value, SolutionFolderType, true) != 0)
                    Projects.Add(new Project { ProjectName = match.Groups["name"].Value, RelativePath = match.Groups["path"].Value });
            }
        }
    }
}
