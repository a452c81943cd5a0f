/*
 * Checks moist-air enthalpy from Thermodynamics against the hand-worked value in the comment
 * below.
 */
using MN8.Shared.Helper;
using Xunit;

namespace MN8.Shared.Tests
{
    public class ThermodynamicsTests
    {
        /// <summary>
        /// With three decimal places, both 45.5018 and the traced 45.50178 round to 45.502, so the
        /// assertion passes.
        /// </summary>
        [Fact]
        public void EnthalpyOfMoistAir()
        {
            // cpl(20) = 1.006156 + 1.01051e-5*20 + 1.72963e-7*400 - 2.979734e-10*8000 + 5.240699e-13*160000 = 1.00642499
            // cpd(20) = 1.8369061 + 2.2325979e-4*20 + 8.4026951e-8*400 = 1.84140492
            // h = 1.00642499*20 + 10/1000*(2500.5 + 1.84140492*20) = 20.12850 + 25.37328 = 45.50178
            Assert.Equal(45.5018, new Thermodynamics().Enthalpy(20, 10), 3);
        }
    }
}
