/*
 * Builds one fixed set of folder paths from a base path, plus the path of
 * IMXMAT/DB/PbxProfile.mdb, and then scans some of those folders for alias names. The constructor
 * sets every folder field before the scan runs, because the scan reads them.
 * GetCollectionFileInfoDictionary takes one alias and gathers files from each folder into lists
 * keyed by classification. For some classifications the alias is a subfolder; for others it is a
 * file-name prefix inside the folder itself.
 */
using System.IO;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ExportDataForAnalysis {
	public class CollectionFileInfoEachBasePath {
		public readonly FileInfo PbxProfileMdbFileInfo;
		public readonly DirectoryInfo LogBaseDirectoryInfo;
		private readonly DirectoryInfo listupDataBaseDirectoryInfo;
		private readonly DirectoryInfo batchProcessLogBaseDirectoryInfo;
		private readonly DirectoryInfo commandInterfaceLogDirectoryInfo;
		private readonly DirectoryInfo imxmatOpLogDirectoryInfo;
		private readonly DirectoryInfo imxmatDataBaseDirectoryInfo;
		private readonly DirectoryInfo imxmatListupInputBaseDirectoryInfo;
		public readonly IEnumerable<string> SeemsPbxAliasNames;

		public CollectionFileInfoEachBasePath(string basePath) {
			LogBaseDirectoryInfo = getDirectoryInfo(basePath, "Log");
			listupDataBaseDirectoryInfo = getDirectoryInfo(basePath, "ListupData");
			batchProcessLogBaseDirectoryInfo = getDirectoryInfo(basePath, "BatchProcessLog");
			string path = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);
			// Under a VirtualStore base path, the profile segment before "AppData" is kept and the
			// SystemX86 folder (drive root removed) is placed under its VirtualStore. Otherwise
			// the real SystemX86 folder is used. The "- 1" drops the separator before "AppData".
			// Under Mono SystemX86 is "": the working folder ("<alias>.txt" relative) is used instead.
			commandInterfaceLogDirectoryInfo = new DirectoryInfo(basePath.Contains(CollectionFileInfo.VIRTUAL_STORE_PATH) ? Path.Combine(basePath.Substring(0, basePath.LastIndexOf(CollectionFileInfo.VIRTUAL_STORE_PATH) - 1), CollectionFileInfo.VIRTUAL_STORE_PATH, CollectionFileInfo.GetFolderPathFromDriveRoot(path)) : (path.Length > 0 ? path : "."));
			string imxmatBasePath = Path.Combine(basePath, "IMXMAT");
			imxmatOpLogDirectoryInfo = getDirectoryInfo(imxmatBasePath, "OpLog");
			imxmatDataBaseDirectoryInfo = getDirectoryInfo(imxmatBasePath, "Data");
			imxmatListupInputBaseDirectoryInfo = getDirectoryInfo(imxmatBasePath, "ListupData\\Input");
			PbxProfileMdbFileInfo = new FileInfo(Path.Combine(getDirectoryInfo(imxmatBasePath, "DB").FullName, "PbxProfile.mdb"));
			// This call must stay last: it reads imxmatOpLogDirectoryInfo and the other fields set
			// above, which would still be null if it ran earlier.
			SeemsPbxAliasNames = getNameListSeemsPbxAlias();
		}

		private static DirectoryInfo getDirectoryInfo(string basePath, string directoryName) {
			return new DirectoryInfo(Path.Combine(basePath, directoryName));
		}

		/// <summary>
		/// A subfolder name of Log, BatchProcessLog or ListupData counts as a name once one file
		/// anywhere below it can be opened. An OpLog file counts through its prefix before Op or
		/// Scan, but only if it too can be opened. The result keeps first-seen order, with names
		/// that differ only by case reduced to one.
		/// </summary>
		private IEnumerable<string> getNameListSeemsPbxAlias() {
			List<string> nameListSeemsPbxAlias = new List<string>();
			var directoryInfoList = new List<DirectoryInfo>();
			directoryInfoList.Add(LogBaseDirectoryInfo);
			directoryInfoList.Add(batchProcessLogBaseDirectoryInfo);
			directoryInfoList.Add(listupDataBaseDirectoryInfo);
			foreach (var directoryInfo in directoryInfoList) {
				if (directoryInfo.Exists) {
					foreach (var subDirectoryInfo in directoryInfo.GetDirectories()) {
						// Any stops at the first file that opens. Files that throw on open are
						// treated as unreadable by the empty catch. A subfolder with no files
						// gives false and is left out.
						if (subDirectoryInfo.GetFiles("*.*", SearchOption.AllDirectories).Any(fileInfo => {
							try {
								using (fileInfo.OpenRead()) {
									return true;
								}
							} catch {}
							return false;
						})) {
							nameListSeemsPbxAlias.Add(subDirectoryInfo.Name);
						}
					}
				}
			}
			if (imxmatOpLogDirectoryInfo.Exists) {
				// Group 1 is greedy, so it ends before the last Op or Scan. For example,
				// "AbcOp1.log" gives "Abc", but "AbcOpScan.log" gives "AbcOp".
				var regex = new Regex("^(.*)(Op|Scan).*\\.log$");
				foreach (var fileInfo in imxmatOpLogDirectoryInfo.EnumerateFiles("*.log")) {
					var match = regex.Match(fileInfo.Name);
					if (match.Success) {
						string name = match.Groups[1].Value;
						// This check is case-sensitive, so "abc" and "ABC" can both be added here;
						// they are merged below.
						if (!nameListSeemsPbxAlias.Contains(name)) {
							try {
								using (fileInfo.OpenRead()) {
									nameListSeemsPbxAlias.Add(name);
								}
							} catch {}
						}
					}
				}
			}
			// Keeps the first spelling for each lower-cased name. For example, ["Abc", "abc",
			// "Def"] becomes ["Abc", "Def"].
			var results = new List<string>();
			var lowers = new List<string>();
			foreach (var name in nameListSeemsPbxAlias) {
				var lower = name.ToLower();
				if (!lowers.Contains(lower)) {
					results.Add(name);
					lowers.Add(lower);
				}
			}
			return results;
		}

		/// <summary>
		/// A classification appears as a key only when its folder exists, even if that folder holds
		/// no matching files. Listup is filled from two folders, the IMXMAT input one first. OpLog,
		/// ScanLog and CommandInterfaceLog pass an empty alias, so they search the folder itself
		/// and use the alias as a file-name prefix. For example, alias "X" gathers
		/// IMXMAT/OpLog/XOp*.log.
		/// </summary>
		public Dictionary<CollectionFileClassifications, List<FileInfo>> GetCollectionFileInfoDictionary(string aliasName) {
			var dictionary = new Dictionary<CollectionFileClassifications, List<FileInfo>>();
			// This and the IndividualUICommandLog call split the top-level files of Log/<alias> by
			// the "general" prefix, so each file goes to one of the two.
			addCollectionFileInfo(dictionary, CollectionFileClassifications.General, LogBaseDirectoryInfo, aliasName, directoryInfo => directoryInfo.GetFiles().Where(fileInfo => fileInfo.Name.StartsWith("general")).ToArray());
			addCollectionFileInfo(dictionary, CollectionFileClassifications.OpLog, imxmatOpLogDirectoryInfo, string.Empty, directoryInfo => directoryInfo.GetFiles(string.Format("{0}Op*.log", aliasName)));
			addCollectionFileInfo(dictionary, CollectionFileClassifications.ScanLog, imxmatOpLogDirectoryInfo, string.Empty, directoryInfo => directoryInfo.GetFiles(string.Format("{0}Scan*.log", aliasName)));
			addCollectionFileInfo(dictionary, CollectionFileClassifications.CommandInterfaceLog, commandInterfaceLogDirectoryInfo, string.Empty, directoryInfo => directoryInfo.GetFiles(string.Format("{0}.txt", aliasName)));
			addCollectionFileInfo(dictionary, CollectionFileClassifications.Listup, imxmatListupInputBaseDirectoryInfo, aliasName, directoryInfo => directoryInfo.GetFiles());
			addCollectionFileInfo(dictionary, CollectionFileClassifications.Listup, listupDataBaseDirectoryInfo, aliasName, directoryInfo => directoryInfo.GetFiles());
			addCollectionFileInfo(dictionary, CollectionFileClassifications.QuickPro, batchProcessLogBaseDirectoryInfo, aliasName, directoryInfo => directoryInfo.GetFiles("*.*", SearchOption.AllDirectories));
			addCollectionFileInfo(dictionary, CollectionFileClassifications.IndividualCommandLog, imxmatDataBaseDirectoryInfo, aliasName, directoryInfo => directoryInfo.GetFiles("*.*", SearchOption.AllDirectories));
			addCollectionFileInfo(dictionary, CollectionFileClassifications.IndividualUICommandLog, LogBaseDirectoryInfo, aliasName, directoryInfo => directoryInfo.GetFiles().Where(fileInfo => !fileInfo.Name.StartsWith("general")).ToArray());
			return dictionary;
		}

		/// <summary>
		/// With an empty aliasName, Path.Combine returns the base folder itself. A missing folder
		/// returns before the key is added. The getFilesFunc result is appended to any list already
		/// under the same key.
		/// </summary>
		private void addCollectionFileInfo(Dictionary<CollectionFileClassifications, List<FileInfo>> dictionary, CollectionFileClassifications classification, DirectoryInfo baseDirectoryInfo, string aliasName, Func<DirectoryInfo, FileInfo[]> getFilesFunc) {
			var aliasDirectoryInfo = new DirectoryInfo(Path.Combine(baseDirectoryInfo.FullName, aliasName));
			if (!aliasDirectoryInfo.Exists) {
				return;
			}
			List<FileInfo> listFileInfo;
			if (!dictionary.TryGetValue(classification, out listFileInfo)) {
				listFileInfo = new List<FileInfo>();
				dictionary.Add(classification, listFileInfo);
			}
			var files = getFilesFunc.Invoke(aliasDirectoryInfo);
			if (0 < files.Length) {
				listFileInfo.AddRange(files);
			}
		}
	}

	/// <summary>
	/// These are the keys of the dictionary built by GetCollectionFileInfoDictionary. Listup is the
	/// only one fed by two folders.
	/// </summary>
	public enum CollectionFileClassifications {
		General,
		OpLog,
		ScanLog,
		CommandInterfaceLog,
		Listup,
		QuickPro,
		IndividualCommandLog,
		IndividualUICommandLog
	}
}
