/*
 * Contract for file system work by path: checking, creating and deleting directories and files,
 * and opening or creating file streams.
 */
using System.IO;

namespace Core.Services
{
	public interface IFileManager
	{
		bool DirectoryExists (string path);
		void CreateDirectory (string path);
		Stream OpenFile (string path);
		Stream CreateFile (string path);
		bool FileExists (string path);
		void DeleteFile (string path);
		void DeleteDirectory(string path);
	}
}
