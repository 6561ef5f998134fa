// Stand-in for the voice chat SDK (see stubs/README.md): the two enums the project's YunvaIM files name.
namespace YunvaIM
{
	public enum ProtocolEnum { }

	public enum CmdChannel { }
}
