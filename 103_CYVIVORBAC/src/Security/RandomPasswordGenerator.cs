/*
 * Builds random passwords that satisfy a SecurityPolicy, using a cryptographic random generator.
 * GenerateRandomPassword first adds one character from each required class and fills the rest from
 * the union of the allowed classes. It then shuffles the result so the required characters land at
 * random positions, and NextIndex supplies every random choice.
 */
using CYVIVO.Rbac.Users;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CYVIVO.Rbac.Security
{
	public class RandomPasswordGenerator
	{
		static string CapitalLetter = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		static string LowerLetter = "abcdefghijklmnopqrstuvwxyz";
		static string NumberLetter = "0123456789";
		static string SpecialLetter = "!@#$%^&*()";
		public static string GenerateRandomPassword(SecurityPolicy securityPolicy)
		{
			// Length is at least 6 and rises only when the policy asks for more, so it always
			// exceeds the at most four required characters.
			var length = 6; //默认长度

			if (securityPolicy.Length != null && securityPolicy.Length > length)
			{
				length = securityPolicy.Length.Value;
			}

			int letterNumber = 0;//字母数量
			var dariString = NumberLetter;
			StringBuilder builder = new StringBuilder(length);

			builder.Append(GetRandomCharacterFromSet(NumberLetter, Rng));
			letterNumber++;
			if (securityPolicy.NeetLetter)
			{
				builder.Append(GetRandomCharacterFromSet(LowerLetter.ToLower(), Rng));
				letterNumber++;
				dariString += LowerLetter;

				if (securityPolicy.CaseSensitivity)
				{
					builder.Append(GetRandomCharacterFromSet(CapitalLetter.ToUpper(), Rng));
					letterNumber++;
					dariString += CapitalLetter;
				}

			}
			if (securityPolicy.NeetSymbol)
			{
				builder.Append(GetRandomCharacterFromSet(SpecialLetter, Rng));
				letterNumber++;
				dariString += SpecialLetter;
			}

			// letterNumber counts the required characters already added. Example: NeetLetter on,
			// CaseSensitivity off and NeetSymbol on give a digit, a lowercase letter and a symbol,
			// then 3 more from a 46-character pool for length 6.
			for (int i = letterNumber; i < length; i++)
			{
				builder.Append(GetRandomCharacterFromSet(dariString, Rng));
			}

			return ShuffleString(builder.ToString(), Rng);
		}

		private static readonly RandomNumberGenerator Rng = RandomNumberGenerator.Create();
		private static char GetRandomCharacterFromSet(string characterSet, RandomNumberGenerator random)
		{

			int index = NextIndex(random, characterSet.Length);
			return characterSet[index];
		}

		/// <summary>
		/// 生成[0, maxValue)范围内的随机数
		/// </summary>
		/// <param name="random"></param>
		/// <param name="maxValue"></param>
		/// <returns></returns>
		private static int NextIndex(RandomNumberGenerator random, int maxValue)
		{
			if (maxValue <= 1)
			{
				return 0;
			}

			uint range = (uint)maxValue;
			// limit is the largest multiple of range within uint, and redrawing values at or above
			// it removes modulo bias. For range 10, limit is 4294967290, and only the six values
			// from there to uint.MaxValue are redrawn.
			uint limit = (uint.MaxValue / range) * range;
			byte[] bytes = new byte[4];
			uint value;
			do
			{
				random.GetBytes(bytes);
				value = BitConverter.ToUInt32(bytes, 0);
			} while (value >= limit);

			return (int)(value % range);
		}

		/// <summary>
		/// 打乱字符串
		/// </summary>
		/// <param name="input"></param>
		/// <param name="random"></param>
		/// <returns></returns>
		static string ShuffleString(string input, RandomNumberGenerator random)
		{
			char[] chars = input.ToCharArray();
			int n = chars.Length;

			while (n > 1)
			{
				n--;
				int k = NextIndex(random, n + 1);
				char temp = chars[k];
				chars[k] = chars[n];
				chars[n] = temp;
			}

			return new string(chars);
		}
	}
}
