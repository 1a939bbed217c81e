using Xunit;

namespace Tests
{
    public class MenuNodeTests
    {
    }
}
