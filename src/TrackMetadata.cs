/*
 * Holds descriptive fields for one track through get/set pairs, plus two display helpers that
 * format the recording time with looked-up format strings.
 */
using System;

internal sealed class TrackMetadata
{
	private String title;
	private String artist;
	private String album;
	private DateTime recordedAt;
	private Int64 size;
	private String notes;
	private readonly Byte[] buffer;
	private String category;

	public TrackMetadata()
	{
		// The 190-byte array is created once; the field is readonly, so the array can't be
		// replaced, only its contents.
		buffer = new Byte[190];
	}

	public String GetTitle()
	{
		return title;
	}

	public void SetTitle(String value)
	{
		title = value;
	}

	public String GetArtist()
	{
		return artist;
	}

	public void SetArtist(String value)
	{
		artist = value;
	}

	public String GetAlbum()
	{
		return album;
	}

	public void SetAlbum(String value)
	{
		album = value;
	}

	public DateTime GetRecordedAt()
	{
		return recordedAt;
	}

	public void SetRecordedAt(DateTime value)
	{
		recordedAt = value;
	}

	public String FormatRecordedAtDate()
	{
		return GetRecordedAt().ToString(ResourceLookup.GetString(1992797179));
	}

	public String FormatRecordedAtTime()
	{
		return GetRecordedAt().ToString(ResourceLookup.GetString(1992797160));
	}

	public Int64 GetSize()
	{
		return size;
	}

	public void SetSize(Int64 value)
	{
		size = value;
	}

	public UInt16 GetVersion()
	{
		// Always 1, independent of any field.
		return (UInt16) 1;
	}

	public String GetNotes()
	{
		return notes;
	}

	public void SetNotes(String value)
	{
		notes = value;
	}

	public Byte[] GetBuffer()
	{
		// Returns the stored array itself, so callers writing to it change this object's buffer.
		return buffer;
	}

	public String GetCategory()
	{
		return category;
	}

	public void SetCategory(String value)
	{
		category = value;
	}
}
