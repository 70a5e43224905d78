using Xunit;
public class PacketTests { [Fact] public void Placeholder() { } }
