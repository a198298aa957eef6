// Stand-in for the CLZF2 plug-in: LZF compression of byte arrays (literal runs and back-references).
using System;

public static class CLZF2
{
	const int HASH_LOG = 14;
	const int HASH_SIZE = 1 << HASH_LOG;
	const int MAX_LIT = 1 << 5;          // a literal run holds 1..32 bytes
	const int MAX_OFF = 1 << 13;         // a back-reference reaches 1..8192 bytes back
	const int MAX_REF = (1 << 8) + (1 << 3); // a back-reference copies 3..264 bytes

	/// Compresses the bytes; the result is grown as needed.
	public static byte[] Compress(byte[] input)
	{
		if (input == null || input.Length == 0) return new byte[0];
		byte[] output = new byte[input.Length + input.Length / 16 + 64];
		int outLen = Lzf_compress(input, ref output);
		byte[] result = new byte[outLen];
		Buffer.BlockCopy(output, 0, result, 0, outLen);
		return result;
	}

	/// Decompresses LZF bytes; the result is grown as needed.
	public static byte[] Decompress(byte[] input)
	{
		if (input == null || input.Length == 0) return new byte[0];
		byte[] output = new byte[input.Length * 4 + 64];
		int outLen = Lzf_decompress(input, ref output);
		byte[] result = new byte[outLen];
		Buffer.BlockCopy(output, 0, result, 0, outLen);
		return result;
	}

	static void Ensure(ref byte[] buf, int need)
	{
		if (need <= buf.Length) return;
		int size = buf.Length * 2;
		while (size < need) size *= 2;
		Array.Resize(ref buf, size);
	}

	static int Hash(byte[] b, int i)
	{
		uint v = (uint)((b[i] << 16) | (b[i + 1] << 8) | b[i + 2]);
		return (int)((v * 2654435761u) >> (32 - HASH_LOG));
	}

	public static int Lzf_compress(byte[] input, ref byte[] output)
	{
		int[] table = new int[HASH_SIZE];
		for (int k = 0; k < HASH_SIZE; k++) table[k] = -1;
		int len = input.Length, ip = 0, op = 0, lit = 0;
		op++; // room for the first literal-run header
		while (ip < len - 2)
		{
			int h = Hash(input, ip);
			int refPos = table[h];
			table[h] = ip;
			int off = ip - refPos - 1;
			if (refPos >= 0 && off < MAX_OFF && input[refPos] == input[ip] && input[refPos + 1] == input[ip + 1] && input[refPos + 2] == input[ip + 2])
			{
				int maxLen = Math.Min(MAX_REF, len - ip);
				int l = 3;
				while (l < maxLen && input[refPos + l] == input[ip + l]) l++;
				// close the literal run
				Ensure(ref output, op + 4);
				if (lit > 0) output[op - lit - 1] = (byte)(lit - 1); else op--;
				lit = 0;
				int code = l - 2;
				if (code < 7) output[op++] = (byte)((code << 5) + (off >> 8));
				else { output[op++] = (byte)((7 << 5) + (off >> 8)); output[op++] = (byte)(code - 7); }
				output[op++] = (byte)off;
				op++; // room for the next literal-run header
				for (int e = ip + 1; e < ip + l && e < len - 2; e++)
					table[Hash(input, e)] = e;
				ip += l;
				continue;
			}
			Ensure(ref output, op + 2);
			output[op++] = input[ip++];
			if (++lit == MAX_LIT) { output[op - lit - 1] = (byte)(lit - 1); lit = 0; op++; }
		}
		while (ip < len)
		{
			Ensure(ref output, op + 2);
			output[op++] = input[ip++];
			if (++lit == MAX_LIT) { output[op - lit - 1] = (byte)(lit - 1); lit = 0; op++; }
		}
		if (lit > 0) output[op - lit - 1] = (byte)(lit - 1); else op--;
		return op;
	}

	public static int Lzf_decompress(byte[] input, ref byte[] output)
	{
		int ip = 0, op = 0, len = input.Length;
		while (ip < len)
		{
			int ctrl = input[ip++];
			if (ctrl < MAX_LIT)
			{
				int run = ctrl + 1;
				if (ip + run > len) throw new FormatException("LZF: literal run past the end");
				Ensure(ref output, op + run);
				Buffer.BlockCopy(input, ip, output, op, run);
				ip += run; op += run;
			}
			else
			{
				int l = ctrl >> 5;
				if (l == 7) { if (ip >= len) throw new FormatException("LZF: truncated length"); l += input[ip++]; }
				if (ip >= len) throw new FormatException("LZF: truncated offset");
				int refPos = op - ((ctrl & 0x1f) << 8) - input[ip++] - 1;
				if (refPos < 0) throw new FormatException("LZF: reference before the start");
				l += 2;
				Ensure(ref output, op + l);
				for (int k = 0; k < l; k++) output[op++] = output[refPos++];
			}
		}
		return op;
	}
}
