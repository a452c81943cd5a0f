/*
 * Computes enthalpy from a °C temperature and a g/kg mixing ratio, using two temperature-dependent
 * polynomial coefficients in place of constant heat capacities.
 */
using System;

namespace MN8.Shared.Helper
{
    public class Thermodynamics
    {
        /// <summary>
        /// Enthalpy
        /// </summary>
        /// <param name="temperature">temperature (°C) </param>
        /// <param name="mixRatio">mix ratio (g/kg)</param>
        /// <returns></returns>
        public double Enthalpy(double temperature, double mixRatio)
        {
            // The mixing ratio is divided by 1000 to turn g/kg into kg/kg; T = 20 and mixRatio =
            // 10 give 1.00643·20 + 0.01·(2500.5 + 1.84140·20) ≈ 20.13 + 25.37 = 45.50.
            return GetCPL(temperature)*temperature +
                   mixRatio / 1000.0*(2500.5 + GetCPD(temperature)*temperature);
        }

        private double GetCPL(double temperature)
        {
            // At 0 °C only the constant 1.006156 remains.
            return (5.240699*Math.Pow(10,-13)*Math.Pow(temperature,4) -
                    2.979734*Math.Pow(10,-10)*Math.Pow(temperature,3) +
                    1.72963*Math.Pow(10,-7)*Math.Pow(temperature,2) +
                    1.01051*Math.Pow(10,-5)*temperature +
                    1.006156);
        }

        private double GetCPD(double temperature)
        {
            return (8.4026951*Math.Pow(10,-8)*Math.Pow(temperature,2) +
                    2.2325979*Math.Pow(10,-4)*temperature + 1.8369061);
        }
    }
}
