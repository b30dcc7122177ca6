using System;
using System.IO;

namespace Tests.Wizard
{
    /// <summary>
    /// A small PG5 project in a temporary folder: Plant.lanverex5pj; Dev1/ with the device file, its .5hw,
    /// PCD.scfg and built program Dev1.pcd; Web/ with a solution whose project HMI holds deployment info;
    /// a firmware file named for the PCD type.
    /// </summary>
    sealed class SampleProject : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "wizard-" + Guid.NewGuid().ToString("N"));
        public readonly string DeviceFile, Firmware, DeploymentInfo;

        public SampleProject()
        {
            Write("Plant.lanverex5pj", "[Project]\nName=Plant\nNumberOfCpus=1\n");
            // NumberOfFiles counts one [FileN] section more than the file holds.
            DeviceFile = Write("Dev1/Dev1.lanverex5pc", "[Device]\nPG5Version=V2.3.196\nName=Dev1\nDescription=Boiler\\nsecond line\n" +
                "ProgramVersion=1.0.3\nNumberOfFiles=3\n[File1]\nName=Main.src\n[File2]\nName=../Web/Web.sln\n");
            Write("Dev1/Dev1.5hw", "[Pcd]\nPcdType=PCD3.M5540\n[IPModule]\nIPAddress=127.0.0.1\n");
            Write("Dev1/PCD.scfg", "[ConfigNT]\nPCDType=PCD3.M5540\n[PCDProg]\nProgDir=\n[SBus]\nAddress=10\n");
            Write("Dev1/Dev1.pcd", "PCD program");
            Write("Web/Web.sln", "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"HMI\", \"HMI\\HMI.csproj\", \"{5D3B5B4E-1111-4A4A-9C9C-0123456789AB}\"\nEndProject\n" +
                "Project(\"{2150E333-8FDC-42A3-9474-1A3956D46DE8}\") = \"Items\", \"Items\", \"{5D3B5B4E-2222-4A4A-9C9C-0123456789AB}\"\nEndProject\n");
            DeploymentInfo = Write("Web/HMI/bin/Release/Config1/$$DeploymentInfo.dat", "{\"buildInfo\":{\"solutionName\":\"Web\",\"projectVersion\":\"1.2.0\"," +
                "\"projectDescription\":\"Operator pages\",\"pg5DevicePath\":\"../Dev1/Dev1.lanverex5pc\"}," +
                "\"deploymentConfigs\":[{\"options\":{\"serviceKey\":\"SK-12345\"}}]," +
                "\"allFiles\":[{\"path\":\"index.html\",\"type\":\"Html\"},{\"path\":\"users.csv\",\"type\":\"UsersCSV\"}]}");
            Write("Web/HMI/bin/Release/Config1/index.html", "<html></html>");
            Write("Web/HMI/bin/Release/Config1/users.csv", "admin;1");
            Firmware = Write("pcd3.m5540_fw.blk", new string('\0', 128));
        }

        public string Write(string relativePath, string text)
        {
            string path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
