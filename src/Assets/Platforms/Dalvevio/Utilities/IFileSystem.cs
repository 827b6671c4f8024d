/*
 * File access: existence checks for files and directories, whole-file text read and write, and
 * streams for writing or reading.
 */
using System.IO;

namespace Assets.Platforms.Dalvevio.Utilities {
	public interface IFileSystem {
		bool CheckIfFileExists(string file);
		bool CheckIfDirectoryExists(string directory);

		void WriteText(string filePath, string fileContent);
		string ReadText(string filePath);

		Stream OpenForWriting(string filePath);
		Stream OpenForReading(string filePath);
	}
}
