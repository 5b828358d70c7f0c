using System;

/// <summary>
/// A chunked input wrapper. It hands data read from a source stream to a native reader,
/// using chunks of data buffered in the managed code.
/// </summary>
internal sealed class NativeBufferReader : IDisposable
{
    private readonly BufferDescriptor args;
    private readonly int portionCapacity;
    private readonly byte[] buffer;
    private readonly SourceStream baseStream;
    private readonly object Sync;
    private System.Runtime.InteropServices.GCHandle bufferHandle;
    private IntPtr native;
    private System.Runtime.InteropServices.GCHandle argsHandle;
    private System.Runtime.InteropServices.GCHandle handleHolder;

    /// <summary>
    /// Initializes an instance of the wrapper.
    /// </summary>
    /// <param name="native">A pointer to the instance of the native reader, created by a native method.</param>
    /// <param name="capacity">The portion size in bytes.</param>
    /// <param name="baseStream">A base stream to get data from.</param>
    /// <param name="Sync">A synchronization object to access the native library.</param>
    public NativeBufferReader(IntPtr native, int capacity, SourceStream baseStream, object Sync)
    {
        this.portionCapacity = capacity;
        this.buffer = new byte[capacity];
        // The buffer is pinned so its address, handed to the native reader through args.pBuf,
        // stays fixed for the lifetime of this instance.
        this.bufferHandle = System.Runtime.InteropServices.GCHandle.Alloc(this.buffer, System.Runtime.InteropServices.GCHandleType.Pinned);
        this.native = native;
        this.baseStream = baseStream;
        this.Sync = Sync;
        this.args = new BufferDescriptor();
        // The descriptor object is pinned as well because the native side keeps a reference to it
        // and writes ulFlags into it, which IsCompleted reads later.
        this.argsHandle = System.Runtime.InteropServices.GCHandle.Alloc(this.args, System.Runtime.InteropServices.GCHandleType.Pinned);
        this.args.pBuf = this.bufferHandle.AddrOfPinnedObject();
        this.args.nNumBytes = capacity;
        this.args.ullDATA_READER_ARG_SIGNATURE = 1;
        // A normal handle to this instance lets native callbacks recover the wrapper from
        // pDataReaderArg; it also keeps the wrapper reachable until ReleaseResources frees it.
        this.handleHolder = System.Runtime.InteropServices.GCHandle.Alloc(this);
        this.args.pDataReaderArg = (IntPtr)this.handleHolder;
        object sync = Sync;
        lock (sync)
        {
            // All calls into the native library go through the shared Sync lock, so several
            // wrappers on the same library do not interleave.
            try
            {
                NativeException.Check(
                    NativeMethods.Initialize(
                        native,
                        this.args,
                        System.Runtime.InteropServices.Marshal.SizeOf(this.args)),
                    ResourceLookup.GetString(1992786652));
            }
            catch (NativeException)
            {
                // A reader that did not initialize is not uninitialized; the handles are freed.
                this.native = IntPtr.Zero;
                this.Dispose();
                throw;
            }
        }
    }

    /// <summary>
    /// Default destructor.
    /// </summary>
    ~NativeBufferReader()
    {
        this.ReleaseResources(false);
    }

    /// <summary>
    /// Frees the memory that this instance of the wrapper allocated.
    /// </summary>
    public void Dispose()
    {
        GC.SuppressFinalize(this);
        this.ReleaseResources(true);
    }

    /// <summary>
    /// The Dispose pattern implementation.
    /// </summary>
    /// <param name="Disposing">If the method is called by the Dispose() method.</param>
    protected void ReleaseResources(bool Disposing)
    {
        // Each handle is checked before Free, so a second call, or the finalizer running after a
        // partial release, does not free a handle twice.
        if (this.argsHandle.IsAllocated)
        {
            this.argsHandle.Free();
        }
        if (this.bufferHandle.IsAllocated)
        {
            this.bufferHandle.Free();
        }
        if (this.handleHolder.IsAllocated)
        {
            this.handleHolder.Free();
        }
        if (this.native != IntPtr.Zero)
        {
            object sync = this.Sync;
            lock (sync)
            {
                NativeMethods.Uninitialize(
                    this.native,
                    this.args,
                    System.Runtime.InteropServices.Marshal.SizeOf(this.args));
            }
            // Clearing the pointer makes a repeated release skip Uninitialize.
            this.native = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Reads a next data chunk.
    /// </summary>
    /// <returns>True on success, false if the base stream has ended.</returns>
    internal bool FillBuffer()
    {
        int nReadBytes;
        SourceStream baseStream = this.baseStream;
        // The source stream is locked on itself, separately from Sync, so native calls do not
        // block reads.
        lock (baseStream)
        {
            nReadBytes = this.baseStream.Read(this.buffer, 0, this.buffer.Length);
        }
        // A zero-byte read is the only end-of-stream signal; a short read is still passed on.
        if (nReadBytes == 0)
        {
            return false;
        }
        // Fill the last part of the buffer with zeros.
        for (int j = nReadBytes; j < this.buffer.Length; j++)
        {
            this.buffer[j] = 0;
        }
        // Let the native reader know that the buffer has been updated.
        this.UpdateStatus();
        return true;
    }

    /// <summary>
    /// Checks if the native reader underlying this instance of the wrapper has used up its buffer.
    /// </summary>
    /// <returns>True if the native reader has its buffer over, false otherwise.</returns>
    public bool IsCompleted()
    {
        return (this.args.ulFlags & DescriptorFlags.EndOfBuffer) == DescriptorFlags.EndOfBuffer;
    }

    public int GetBufferSize()
    {
        return this.portionCapacity;
    }

    private void UpdateStatus()
    {
        NativeStatus status;
        object sync = this.Sync;
        lock (sync)
        {
            status = NativeMethods.UpdateStatus(
                    this.native,
                    this.args,
                    System.Runtime.InteropServices.Marshal.SizeOf(this.args));
        }
        if (status != 0)
        {
            throw new NativeException(status, ResourceLookup.GetString(1992786619));
        }
        // This keeps the instance, and so its pinned handles, alive until the native call has
        // returned.
        System.GC.KeepAlive(this);
    }
}
