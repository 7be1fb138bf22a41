/*
 * Encodes a component's name and firmware strings with the reader's string encoding. It sizes the
 * component's parameter block as 44 fixed bytes plus both encoded lengths.
 */
using FileReader;
using FileReader.Interface;
using System.Text;

namespace FileUtility.File_Writers;

internal class ComponentParameters
{
	private const int FIXED_PARAMETER_SIZE = 44;

	public ComponentParameters(IFileComponent baseComponent)
	{
		BaseComponent = baseComponent;

		Name = FileReadingStream.StringEncoding.GetBytes(BaseComponent.Name);
		Firmware = FileReadingStream.StringEncoding.GetBytes(BaseComponent.Firmware);

		ParameterSize = FIXED_PARAMETER_SIZE + Name.Length + Firmware.Length;
	}

	public IFileComponent BaseComponent { get; }
	public int ParameterSize { get; }
	public byte[] Name { get; }
	public byte[] Firmware { get; }
}
