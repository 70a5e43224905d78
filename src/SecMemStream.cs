/*
 * Keeps a growable in-memory stream as a list of fixed-size blocks, so growing adds blocks instead
 * of copying one large array. Every position maps to block position / _allocadd, at offset
 * position % _allocadd. The private InternalRead, InternalWrite and InternalClear helpers split a
 * range into pieces that never cross a block edge. Position, length and capacity are ints, blocks
 * are never released, and after disposal the members that check _isOpen throw.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class SecMemStream : Stream
{
	// The partitioned data storage
	// use 32k chunks
	const int DEFAULT_ALLOC_ADD = 32768;
	
	/// <summary>
	/// Positions and lengths are ints, so this caps the stream at Int32.MaxValue bytes.
	/// </summary>
	private const int MemStreamMaxLength = Int32.MaxValue;

    // The current position of the file pointer for this stream
    int                 _position = 0;
    // Is this memory stream open
    bool                _isOpen = false;

    // The length of the stream
    int _length = 0;
    // Available capacity of the stream
    int _capacity = 0;

	// The array where we keep pointers to the other blocks
	List<byte[]> _data = new List<byte[]>();

	// Allocation block size
	int _allocadd = 0;

	// Constructor with default allocation
	public SecMemStream() 
	{
		_position = 0;
		_length = 0;
		_capacity = 0;
		_allocadd = DEFAULT_ALLOC_ADD;
        _isOpen = true;
    }

	// Constructor with entered allocation block size
	public SecMemStream(int allocsz) 
	{
		// allocsz must be positive; zero makes every block calculation divide by zero.
		_position = 0;
		_length = 0;
		_capacity = 0;
		_allocadd = allocsz;
        _isOpen = true;
    }

	// Check to see if we need to expand our data buffer
	private void EnsureCapacity(int num) 
	{	
		// Adds only the missing blocks. Blocks needed are ceil(num / _allocadd) minus those
		// already held: num 70000 with 32768-byte blocks needs (70000 + 32767) / 32768 = 3, so a
		// stream holding one block gets two more and capacity 98304.
		if (num > _capacity)
		{
			// how many blocks? number of blocks equals data.length so increment from there.
			int nblock = (num + _allocadd - 1) / _allocadd - _data.Count;
			for (int i = 0; i < nblock; i++)
			{
				// allocate a new block
				byte[] block = new byte[_allocadd];
				// add the new block to our list
				_data.Add(block);
			}
			// recalculate the capacity
			_capacity = _data.Count * _allocadd;
		}
		
	}

	// Helper Methods to speed up work with bytes of data 

	// Zeroing data out at the chunk size, for speed
	private void InternalClear(int offset, int len) 
	{
		// Example with 32768-byte blocks: offset 30000 and len 5000 clear 2768 bytes at the end of
		// block 0, then 2232 bytes at the start of block 1.
		int end = offset + len;
		int i = offset;
		while (i < end) 
		{
			// start of the page
			uint page = (uint)i / (uint)_allocadd;
			// offset in the block
			int inblockstart = i % _allocadd;
			// size to zero
			int sz = end - i;
			// if the size is greater than the remainder of the block, set size to the remainder
			if (sz > _allocadd - inblockstart) sz = _allocadd - inblockstart; 

			// Zero the whole chunk
			byte[] pbuf = _data[(int)page];
			Array.Clear(pbuf, inblockstart, sz);
				
			// Move to the next block
			i += sz; 
		}
	}

    // Internal read method to break down read operations into block-sized parts
    private void InternalRead(byte[] dest, int offset, int len)
    {
        // Starts at _position rather than at a parameter, so callers advance _position themselves
        // after the copy. The range must already lie within _length.
        int end = _position + len;
        int i = _position;
        while (i < end)
        {
            // start of the page
            uint page = (uint)i / (uint)_allocadd;
            // offset in the block
            int inblockstart = i % _allocadd;
            // size to read
            int sz = end - i;
            // if the size is greater than the remainder of the block, set size to the remainder
            if (sz > _allocadd - inblockstart) sz = _allocadd - inblockstart;

            // Read this chunk
            byte[] pbuf = _data[(int)page];
            Array.Copy(pbuf, inblockstart, dest, offset, sz);

            // bump the offset
            offset += sz;

            // Move to the next block
            i += sz;
        }
    }

	// Internal write method to break down the write operations into block-sized parts
	private void InternalWrite(byte[] src, int offset, int len) 
	{
		// buffer start pointer
		int end = _position + len;
		// Like InternalRead, this starts at _position, and Write has already called
		// EnsureCapacity, so every block it touches exists.
		int i = _position;
		while (i < end) 
		{
			// start of the page
			uint page = (uint)i / (uint)_allocadd;
			// offset in the block
			int inblockstart = i % _allocadd;
			// size to write
			int sz = end - i;
			// if the size is greater than the remainder of the block, set size to the remainder
			if (sz > _allocadd - inblockstart) sz = _allocadd - inblockstart;

			// Write this chunk
			byte[] pbuf = _data[(int)page];
			Array.Copy(src, offset, pbuf, inblockstart, sz);

			// bump the offset
			offset += sz;

			// Move to the next block
			i += sz;
		}
	}


    // access properties of the base class that are relevant

    public override bool CanRead
    {
        // All three capability flags follow _isOpen, so they all turn false after Dispose.
        get { return _isOpen; }
    }

    public override bool CanSeek
    {
        get { return _isOpen; }
    }

    public override bool CanWrite
    {
        get { return _isOpen; }
    }

    /// <summary>
    /// Only clears _isOpen; the blocks stay referenced until the stream itself is dropped.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing)
            {
                _isOpen = false;
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Data lives only in the blocks, so there is nothing to flush.
    /// </summary>
    public override void Flush()
    {
    }

    public override long Length
    {
        get
        {
            if (!_isOpen) __Error.StreamIsClosed();
            return _length;
        }
    }

    public override long Position
    {
        get
        {
            if (!_isOpen) __Error.StreamIsClosed();
            return _position;
        }
        set
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value", "ArgumentOutOfRange_NeedNonNegNum");

            if (!_isOpen) __Error.StreamIsClosed();

            if (value > MemStreamMaxLength)
                throw new ArgumentOutOfRangeException("value", "ArgumentOutOfRange_StreamLength");

            // Moving past the end allocates blocks and zero-fills the gap, because bytes left
            // behind by a SetLength shrink would otherwise reappear. Example: with length 100,
            // Position 200 clears bytes 100 to 199 and sets length to 200.
            EnsureCapacity((int)value);

            if (_length < value)
            {
                InternalClear(_length, (int)value - _length);
                _length = (int)value;
            }

            _position = (int)value;
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer", "ArgumentNull_Buffer");
        if (offset < 0)
            throw new ArgumentOutOfRangeException("offset", "ArgumentOutOfRange_NeedNonNegNum");
        if (count < 0)
            throw new ArgumentOutOfRangeException("count", "ArgumentOutOfRange_NeedNonNegNum");

        if (buffer.Length - offset < count)
            throw new ArgumentException("Argument_InvalidOffLen");

        if (!_isOpen) __Error.StreamIsClosed();

        // Copies at most what lies between position and length, e.g. length 100, position 90 and
        // count 50 give 10 bytes; at or past the end it returns 0.
        int n = _length - _position;
        if (n > count)
            n = count;
        if (n <= 0)
            return 0;

        InternalRead(buffer, offset, n);

        _position += n;
        return n;
    }

    public override int ReadByte()
    {
        if (!_isOpen) __Error.StreamIsClosed();

        if (_position >= _length) return -1;

        // Uses the same block mapping as the helpers, and returns -1 at the end as other streams
        // do.
        int page = (int)_position / _allocadd;
        int inblockstart = _position % _allocadd;
        _position++;
        return _data[page][inblockstart];
    }

    public override long Seek(long offset, SeekOrigin loc)
    {
        if (!_isOpen) __Error.StreamIsClosed();

        if (offset > MemStreamMaxLength)
            throw new ArgumentOutOfRangeException("offset", "ArgumentOutOfRange_StreamLength");

        switch (loc)
        {
            case SeekOrigin.Begin:
                {
                    // The int casts are unchecked, so a negative or wrapped result is rejected by
                    // the Position setter, which also zero-fills any gap. Example: End with -4 on
                    // length 100 lands at 96.
                    int tempPosition = unchecked((int)offset);
                    Position = tempPosition;
                    break;
                }
            case SeekOrigin.Current:
                {
                    int tempPosition = unchecked(_position + (int)offset);
                    Position = tempPosition;
                    break;
                }
            case SeekOrigin.End:
                {
                    int tempPosition = unchecked(_length + (int)offset);
                    Position = tempPosition;
                    break;
                }
            default:
                throw new ArgumentException("Argument_InvalidSeekOrigin");
        }
        return _position;
    }

    public override void SetLength(long value)
    {
        if (value < 0 || value > MemStreamMaxLength)
            throw new ArgumentOutOfRangeException("value", "ArgumentOutOfRange_StreamLength");

        int newLength = (int)value;
        // Shrinking only moves _length and clamps _position; the blocks stay allocated and keep
        // their old bytes until a later growth clears them.
        if (_length >= newLength)
        {
            _length = newLength;
            if (_position > _length) _position = _length;
        }
        else
        {
            EnsureCapacity(newLength);
            InternalClear(_length, newLength - _length);
            _length = newLength;
        }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer", "ArgumentNull_Buffer");
        if (offset < 0)
            throw new ArgumentOutOfRangeException("offset", "ArgumentOutOfRange_NeedNonNegNum");
        if (count < 0)
            throw new ArgumentOutOfRangeException("count", "ArgumentOutOfRange_NeedNonNegNum");

        if (buffer.Length - offset < count)
            throw new ArgumentException("Argument_InvalidOffLen");

        if (!_isOpen) __Error.StreamIsClosed();

        // Check for overflow
        int newPosition = unchecked(_position + count);
        // A sum past Int32.MaxValue wraps negative, which is how overflow is caught here before
        // any block is allocated.
        if (newPosition < 0)
            throw new IOException("IO.IO_StreamTooLong");
        EnsureCapacity(newPosition);

        // _length is raised before the copy; a write inside the current length leaves it
        // unchanged, so overwriting never truncates.
        if (newPosition > _length) _length = newPosition;

        InternalWrite(buffer, offset, count);

        _position = newPosition;
    }

    public override void WriteByte(byte value)
    {
        if (!_isOpen) __Error.StreamIsClosed();

        // Grows by at most one block, and extends the length only when writing at the end.
        EnsureCapacity(_position + 1);
        int page = _position / _allocadd;
        int inblockstart = _position % _allocadd;
        _data[page][inblockstart] = value;
        _position++;
        if (_length < _position) _length = _position;
    }

    /// <summary>
    /// Every closed-stream check throws a plain System.Exception with this message, so callers
    /// cannot catch it by a narrower type.
    /// </summary>
    internal class __Error
    {
        internal static void StreamIsClosed()
        {
            throw new Exception("Stream is closed");
        }
    }
}
