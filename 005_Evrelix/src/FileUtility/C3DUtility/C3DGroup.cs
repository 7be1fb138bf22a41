/*
 * Holds a C3D parameter group's name, description and single-byte ID.
 */
namespace FileUtility.C3DUtility;
internal class C3DGroup
{
  public string Name;
  public string Description;
  public byte ID;

  public C3DGroup(string name, string desc, int id)
  {
    Name = name;
    Description = desc;
    // Keeps only the first byte; on little-endian hosts an id of 258 becomes 2.
    ID = BitConverter.GetBytes(id).First();
  }
}
