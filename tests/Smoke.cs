using Xunit;
public class Smoke { [Fact] public void Runs() { Host.Start(); Assert.NotNull(MenuManagement.instance); } }
