using System;
using System.Runtime.InteropServices;
using KNmRiretBD;
using Xunit;

namespace KNmRiretBD.Tests
{
    public class KNmRiretTests
    {
        [Fact]
        public void CallBeforeSetAppserverIsCOMException()
        {
            KNmRiret riret = new KNmRiret();
            Object output;
            Assert.Throws<COMException>(() => riret.Generic(new Object[] { "a" }, out output));
        }
    }
}
