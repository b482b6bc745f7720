/*
 * Stores an encoded byte block, an integer sequence and one integer key, and rebuilds the usable
 * bytes on request. Data checks IsPopulated, then passes all three static fields to a static
 * helper in one step and returns its array. The three fields work only as a set, so changing one
 * without the others gives wrong bytes.
 */
using System;

namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        /// <summary>
        /// The Base64 text is decoded once, when the class is first initialized. An invalid string
        /// would make that initialization throw.
        /// </summary>
        private static byte[] data = Convert.FromBase64String("trm2vL6rtrCx/56qq7ewrbarpu5u74czhdvtU7dsUMIBuqwguIG6YxbGrSqC0QqggEQt+txlilCSgtIuaMRiTJ37zfUY0MJpkkOBvBeUX8jZ79DZ3IrCzN7eINva79ze3iDvwrvq/MqUyobCbEsoKUNBEI9lHoeP6UaT8qdoMlNEAyyoRC2pDajvkB77PTQOaK8A0Jo++BUusqcyOGrIyAbpoB5YigZ4RmbtnSQHCq5BoX6Nq7ewrbarpu7J78vZ3Irb3MzSnq/Xge9d3s7Z3IrC/9td3tfvXd7b77O6/5axvPHu+e/72dyK29TMwp6vsbv/vLCxu7artrCxrP+wuf+qrLqrtrm2vL6ruv+9pv++sab/r76tq4Z42tajyJ+JzsGrDGhU/OSYfAqwye/L2dyK29zM0p6vr7O6/42wsKuWB6lA7Mu6fqhLFvLd3N7f3nxd3vnv+9ncitvUzMKer6+zuv+cuq2rr7O6/5y6rau2uba8vqu2sLH/nqqoqPG+r6+zuvG8sLLwvq+vs7q8vu9d22TvXdx8f9zd3t3d3t3v0tnWSkGl03uYVIQLyejsFBvQkhHLtg7w714c2df02d7a2tjd3e9eacVebKXvXd6p79HZ3IrC0N7eINvb3N3e8/+8uq2rtrm2vL6ruv+vsLO2vKZfy/QPtphLqdYhK7RS8Z95KJiSoNgzouZcVIz/DOcbbmBFkNW0IPQjH7zsqCjl2POJNAXQ/tEFZazGkGrAWlxaxEbimOgtdkSfUfMLbk/NB9f02d7a2tjd3snBt6urr6zl8PCodwOh/eoV+goG0Am0C337/M4ofnNUxlYBJpSzKth0/e/dN8fhJ4/WDJqhwJO0j0meVhurvdTPXJ5Y7FVevbO6/6yrvrG7vq27/6u6rbKs/77ATgTBmI802jKBplvyNOl9iJOKM2rlcivQ0d9N1G7+yfGrCuPSBL3Jrb68q7a8uv+sq76rurK6saus8e/vztncitvVzNWer6+zuv+Wsbzx7q+zuv+NsLCr/5ye78HI0u/p7+vt8Z95KJiSoNeB78DZ3IrC/NvH78lQrF6/GcSE1vBNbSebly+/50HKKtBC4iz0lvfFFyERambRBoHDCRTi/7C5/6u3uv+rt7qx/76vr7O2vL71WZdZKNLe3tra3++97tTv1tncitvZzN2KjO7M787Z3Irb1czVnq+v6u3u6+/s6YXI0uzq7+3v5u3u6++NurO2vrG8uv+wsf+rt7as/7y6rXR8rk2YjIoecPCebCckPK8SOXyTuFDXa/8oFHPz/7CvaeDe71NonBCm/76srKqyuqz/vry8uq+rvrG8utLZ1vVZl1ko0t7e2trf3F3e3t+D/76xu/+8uq2rtrm2vL6rtrCx/6+gnndHJg4VuUP7tM4PfGQ7xPUcwP+cnu9d3v3v0tnW9VmXWSjS3t7e2dyKwtHbydvL9A+2mEup1iErtFLi+bj/Vey1KNJdEAE0fPAmjLWEu13e39nW9VmXWSi8u9re714t7/XZ2t/cXd7Q3+9d3tXdXd7e3ztOdtZhK6xEMQ270BSmkOsHfeEmpyC0F+zphe+97tTv1tncitvZzN2KjO7Mj3VVCgU7Iw/W2Ohvqqr+");
        /// <summary>
        /// Only the helper reads these values. They are passed to it unchanged, together with data
        /// and key.
        /// </summary>
        private static int[] order = new int[] {11,26,19,59,29,20,48,53,58,20,33,59,43,39,52,43,27,33,29,36,59,29,37,28,44,32,51,57,49,35,54,57,32,42,43,49,46,59,48,57,55,59,59,51,46,53,48,48,49,55,55,53,59,57,54,56,57,59,59,59,60};
        private static int key = 223;

        /// <summary>
        /// Data returns null only when this flag is false. As it is initialized here, Data always
        /// goes on to the helper.
        /// </summary>
        public static readonly bool IsPopulated = true;

        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            // Nothing is cached, so each call runs the helper again on the same fields.
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
