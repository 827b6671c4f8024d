/*
 * Savegame store behind promises: set up the storage and the user's storage, list savegames, then
 * read, write and delete them by path with an optional extension. Existence checks and
 * modification times are answered synchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Platforms.Dalvevio.Promises;

namespace Assets.Platforms.Dalvevio.Platform.Commons {

	public interface ISavegameStorage : IDisposable {
		bool IsEnabled { get; }
		bool CanReadModificationTime { get; }

		IPromise<Nothing> Instantiate();
		IPromise<Nothing> InitializeUserStorage();
		IPromise<IEnumerable<string>> GetAvailableSavegames();
		/// <summary>
		/// customExtension defaults to null and operationFlags to None, so a plain read passes only
		/// the path.
		/// </summary>
		IPromise<Stream> Read(string path, string customExtension = null, StorageOperationFlags operationFlags = StorageOperationFlags.None);
		/// <summary>
		/// A write takes the whole MemoryStream plus StorageParams, whose Path and CustomExtension
		/// fields stand in for the separate path arguments of the other calls.
		/// </summary>
		IPromise<Nothing> Write(StorageParams parameter, MemoryStream data, StorageOperationFlags operationFlags = StorageOperationFlags.None);
		bool Exists(string path, string customExtension = null);
		DateTime? ReadModificationTime(string path, string customExtension = null);
		IPromise<Nothing> Delete(string path, string customExtension = null);
		void WriteModificationTime(DateTime date, string path, string customExtension = null);
	}

}
