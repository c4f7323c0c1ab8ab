// Replacement for XNA 3.1's Storage over a folder of this machine. The save folder is named by the
// setting AUDIOGAME_SAVE, or is ~/.local/share/AudioGame; the device is connected while that
// folder is there, and each container is a subfolder of it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
	public class StorageDevice
	{
		public static string SaveFolder
		{
			get
			{
				return Environment.GetEnvironmentVariable("AUDIOGAME_SAVE")
					?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "AudioGame");
			}
		}

		private readonly string folder;

		internal StorageDevice()
		{
			folder = SaveFolder;
			Directory.CreateDirectory(folder);
		}

		public bool IsConnected { get { return Directory.Exists(folder); } }

		public StorageContainer OpenContainer(string titleName)
		{
			return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(folder, titleName)).FullName);
		}
	}

	public class StorageContainer : IDisposable
	{
		internal StorageContainer(string path) { Path = path; }

		public string Path { get; }

		public void Dispose() { }
	}
}
