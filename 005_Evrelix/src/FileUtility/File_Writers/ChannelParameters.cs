/*
 * Prepares each channel for writing by encoding its two name strings, sizing its parameter block
 * and choosing how its sample frames become bytes. A samples-per-frame of -1 selects a converter
 * that puts a two-byte offset and a one-byte count before the samples. Any other value selects one
 * that writes the samples alone and rejects frames of the wrong length.
 */
using FileReader;
using FileReader.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FileUtility.File_Writers;

internal class ChannelParameters
{
	public const int VARIABLE_SAMPLES_PER_FRAME = -1;
	private const int FIXED_PARAMETER_SIZE = 70;

	public ChannelParameters(IFileChannel baseChannel)
	{
		BaseChannel = baseChannel;

		if (BaseChannel.SamplesPerFrame != VARIABLE_SAMPLES_PER_FRAME)
		{
			DataByteConverter = new FixedDataByteConverter(BaseChannel.SamplesPerFrame);
		}
		else
		{
			DataByteConverter = new VariableDataByteConverter();
		}

		InternalName = FileReadingStream.StringEncoding.GetBytes(BaseChannel.InternalName);
		Name = FileReadingStream.StringEncoding.GetBytes(BaseChannel.Name);

		// The 70 fixed bytes plus both encoded lengths; for example, a 3-byte name and a 5-byte
		// internal name give 78.
		ParameterSize = FIXED_PARAMETER_SIZE + Name.Length + InternalName.Length;
	}

	public IFileChannel BaseChannel { get; }
	public int ParameterSize { get; }

	public byte[] Name { get; }
	public byte[] InternalName { get; }

	public IDataByteConverter DataByteConverter { get; }
}

public class FixedDataByteConverter : IDataByteConverter
{
	private readonly int _expectedSamplesPerFrame;

	public FixedDataByteConverter(int expectedSamplesPerFrame)
	{
		_expectedSamplesPerFrame = expectedSamplesPerFrame;
	}

	public byte[] ConvertDataToBytes(ushort offset, List<double> samples)
	{
		if (samples.Count != _expectedSamplesPerFrame)
		{
			throw new ArgumentException($"Was expecting {_expectedSamplesPerFrame} samples, but received {samples.Count} samples", nameof(samples));
		}
		// Each double takes 8 bytes, so 4 samples give 32 bytes.
		var convertedSamples = new byte[samples.Count * sizeof(double)];
		Buffer.BlockCopy(samples.ToArray(), 0, convertedSamples, 0, convertedSamples.Length);

		return convertedSamples;
	}
}
public class VariableDataByteConverter : IDataByteConverter
{
	public byte[] ConvertDataToBytes(ushort offset, List<double> samples)
	{
		var convertedOffsets = BitConverter.GetBytes(offset);
		// Convert.ToByte throws OverflowException for more than 255 samples, because the count
		// must fit in one byte.
		var convertedLength = Convert.ToByte(samples.Count);

		int offsetsSize = convertedOffsets.Length + sizeof(byte);
		int samplesSize = samples.Count * sizeof(double);

		var convertedSamples = new byte[offsetsSize + samplesSize];
		Buffer.BlockCopy(convertedOffsets, 0, convertedSamples, 0, convertedOffsets.Length);
		// Index 2 follows the two offset bytes; for example, 3 samples give 3 + 24 = 27 bytes.
		convertedSamples[2] = convertedLength;
		Buffer.BlockCopy(samples.ToArray(), 0, convertedSamples, offsetsSize, samplesSize);

		return convertedSamples;
	}
}
