/*
 * Carries a decode error message together with the stream offset where it occurred. The offset is
 * appended to Message and survives serialization under the "Position" key.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

[Serializable]
public sealed class BerDecodeException : Exception, ISerializable {

	private int m_position;

	public BerDecodeException () : base () {}

	public BerDecodeException (string message) : base (message) {}

	public BerDecodeException (string message, Exception ex) : base (message, ex) {}

	public BerDecodeException (string message, int position) : base (message) 
	{
		m_position = position;
	}

	public BerDecodeException (string message, int position, Exception ex) : base (message, ex) 
	{
		m_position = position;
	}

	/// <summary>
	/// Reads the offset back under the same "Position" key that GetObjectData writes, so the two
	/// names must match.
	/// </summary>
	private BerDecodeException (SerializationInfo info, StreamingContext context) : base (info, context) 
	{
		m_position = info.GetInt32 ("Position");
	}

	// this property only makes sense when the exception was throwned
	// while reading a stream
	public int Position {
		get { return m_position; }
	}

	public override string Message {
		get {
			StringBuilder sb = new StringBuilder (base.Message);
			// For example, "bad tag" at offset 12 reads "bad tag (Position 12)" followed by a line
			// break; constructors without a position report 0.
			sb.AppendFormat (" (Position {0}){1}", m_position, Environment.NewLine);
			return sb.ToString ();
		}
	}

	public override void GetObjectData (SerializationInfo info, StreamingContext context) 
	{
		base.GetObjectData (info, context);
		info.AddValue ("Position", m_position);
	}
}
