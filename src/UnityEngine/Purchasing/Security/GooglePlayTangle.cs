/*
 * Follows the same pattern as AppleTangle, with its own encoded block, a shorter sequence and a
 * different key. Data returns null if IsPopulated is false. Otherwise it passes data, order and
 * key to the static helper.
 */
using System;

namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        private static byte[] data = Convert.FromBase64String("GUZY4DtSBFe7z/SI+RGLHKardNoKjjEbPLwmpwS++9auUGP9dcC5T/4h/LLyxQE5uxoYIiZz40c3y0F2W44WJnxt7LE/5RvO1sbJuX+offK/R3GB9OIt3ZoS1AdbeUMUFrAp6MBJLt72e1M7jvZE/LydQMXmDENFJRjL6y/m0d9jwmNz5gYIL733OMHQc8m0ueCqKCqoCgyHxpaFCE/7Eo/x1d/lCCFlTtEJ/IzP+TgGiggLMemHTbNTDjBTog/o0F34QYoVxbGgvkBW7bkgftyMthEXOmMMIws+qBCTnZKiEJOYkBCTk5IEwJgWXtIQohCTsKKflJu4FNoUZZ+Tk5OXkpGf4HrjfOMg+FF+67IlPJhnnCk87hSV/+JC5B62yZCRk5KT");
        private static int[] order = new int[] { 6,10,11,11,9,12,9,8,13,13,12,12,13,13,14 };
        private static int key = 146;

        public static readonly bool IsPopulated = true;

        public static byte[] Data() {
        	if (IsPopulated == false)
        		return null;
            // Each call reruns the helper on these same static fields and keeps no result.
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
