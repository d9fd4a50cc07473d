/*
 * Passes streams straight to protobuf-net's default runtime model for the UH types.
 */
using System;
using System.IO;
using ProtoBuf.Meta;

/// <summary>
/// UH モデルの Protocol Buffers シリアライザ
/// </summary>
public class UHProtoSerializer
{
	public void Serialize(Stream dest, object value)
	{
		RuntimeTypeModel.Default.Serialize(dest, value);
	}

	/// <summary>
	/// A non-null value is the instance that gets filled; with null, a new instance of type is
	/// created.
	/// </summary>
	public object Deserialize(Stream source, object value, Type type)
	{
		return RuntimeTypeModel.Default.Deserialize(source, value, type);
	}
}
