/*
 * Declares what a maintainable device offers. Credentials, a progress monitor and a
 * user-intervention callback are set as properties, and the methods cover maintenance mode,
 * directories, files, restore, compression, reboot and tag value reads. Through ILoggable it is
 * also loggable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElveRo.WebCommUtils.Logging;

namespace ElveRo.WebCommUtils.Maintenance {
	public interface IMaintanableDevice : ILoggable {
		string FtpUser { get; set; }
		string FtpPassword { get; set; }
		string WebServerPassword { get; set; }
		string ServiceKey { get; set; }
		IProgressMonitor Monitor { get; set; }
		UserInterventionHandler UserInterventionHandler { get; set; }

		/// <summary>
		/// The interface doesn't define what the Func&lt;bool&gt; callbacks here and on
		/// CompressFileSystem and Stop return.
		/// </summary>
		void EnterMaintenanceMode(Func<bool> cancelFct);
		bool DirectoryExists(string directory);
		void MakeDirectory(string directory);
		IEnumerable<FileSystemEntry> ReadDirectory(string directory);
		void DeleteDirectory(string directory);
		void DeleteFile(string fileName);
		void CompressFileSystem(int fsNumber, Func<bool> cancelFct);
		void Reboot();
		void RestoreEm(string fullQualifiedFileName, Func<string, bool> progress);
		void RestorePcd(string fullQualifiedFileName, Func<string, bool> progress);
		void PostRestoreEm(Func<string, bool> progress);
		void PostRestorePcd(Func<string, bool> progress);
		void Stop(Func<bool> progress);
		/// <summary>
		/// The progress callback takes a double and returns a bool; their meaning is left to each
		/// implementation.
		/// </summary>
		void PutFile(Stream stream, string path, string fileName, Func<double, bool> progress);
		void EnableWebInterface();
		Stream GetFile(string fileName);
		/// <summary>
		/// Because of params, tags can be passed one by one or as an array.
		/// </summary>
		string[] GetValues(params string[] tags);
		void ForceReauthorization();
	}
}
