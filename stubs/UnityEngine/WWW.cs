// Stand-in for the Unity engine's WWW, for running the scripts outside Unity. It reads only
// jar:file://ARCHIVE!/ENTRY, an entry of a zip archive, and it reads it at once.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {

	public class WWW {

		public string error { get; private set; }
		public Texture2D texture { get; private set; }

		public WWW (string url) {
			const string scheme = "jar:file://";
			int separator = url.IndexOf("!/");
			try {
				using (ZipArchive archive = ZipFile.OpenRead(url.Substring(scheme.Length, separator - scheme.Length))) {
					ZipArchiveEntry entry = archive.GetEntry(url.Substring(separator + 2));
					if (entry == null) {
						error = "Not found: " + url;
						return;
					}
					MemoryStream bytes = new MemoryStream();
					entry.Open().CopyTo(bytes);
					texture = new Texture2D(bytes.ToArray());
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}
	}
}
