/*
 * Progress report for one transfer, holding the key, the bytes moved so far and the total length.
 * The private setters mean all three are fixed by the constructor.
 */
using System;

public class TransferEventArgs : EventArgs {
 private string key;
 private long bytesTransferred;
 private long totalBytes;

 public TransferEventArgs(string name, long bytesTransferred, long totalLength) {
  this.Key = name;
  this.BytesTransferred = bytesTransferred;
  this.TotalBytes = totalLength;
 }

 public string Key {
  get {
   return key;
  }
  private set {
   key = value;
  }
 }

 public long BytesTransferred {
  get {
   return bytesTransferred;
  }
  private set {
   bytesTransferred = value;
  }
 }

 public long TotalBytes {
  get {
   return totalBytes;
  }
  private set {
   totalBytes = value;
  }
 }
}
