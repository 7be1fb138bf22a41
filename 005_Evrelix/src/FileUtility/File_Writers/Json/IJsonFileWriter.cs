/*
 * Disposable writer that takes one value of type T per Write call.
 */
using System;

namespace FileUtility.File_Writers.Json;

internal interface IJsonFileWriter<T>: IDisposable
{
  void Write(T fileData);
}
