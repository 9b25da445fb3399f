/*
 * Stand-in replacement for the Landscape2 OpenSimplexNoise, written from its callers
 * (BiomeSelector and the biomes): seeded, deterministic, smooth gradient noise in about [-1, 1].
 * This is Perlin-style gradient noise over a permutation table shuffled from the seed.
 */
using System;

namespace Landscape2
{
	public class OpenSimplexNoise {
		// 2D: eight directions of length sqrt(2), so the output reaches about +-1
		private static readonly double[] grad2 = {
			1, 1, -1, 1, 1, -1, -1, -1,
			1.4142135623730951, 0, -1.4142135623730951, 0, 0, 1.4142135623730951, 0, -1.4142135623730951,
		};
		// 3D: the twelve cube edge midpoints
		private static readonly double[] grad3 = {
			1, 1, 0, -1, 1, 0, 1, -1, 0, -1, -1, 0,
			1, 0, 1, -1, 0, 1, 1, 0, -1, -1, 0, -1,
			0, 1, 1, 0, -1, 1, 0, 1, -1, 0, -1, -1,
		};

		private int[] perm = new int[512];

		public OpenSimplexNoise(long seed) {
			int[] p = new int[256];
			for (int i = 0; i < 256; i++)
				p[i] = i;
			ulong state = (ulong)seed;
			for (int i = 255; i > 0; i--) {
				// splitmix64 step, then a Fisher-Yates swap
				state += 0x9E3779B97F4A7C15UL;
				ulong z = state;
				z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
				z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
				z ^= z >> 31;
				int j = (int)(z % (ulong)(i + 1));
				int t = p[i];
				p[i] = p[j];
				p[j] = t;
			}
			for (int i = 0; i < 512; i++)
				perm[i] = p[i & 255];
		}

		public double Evaluate(double x, double y) {
			double fx = Math.Floor(x), fy = Math.Floor(y);
			int xi = (int)((long)fx & 255), yi = (int)((long)fy & 255);
			x -= fx;
			y -= fy;
			double u = Fade(x), v = Fade(y);
			double n00 = Dot2(perm[perm[xi] + yi], x, y);
			double n10 = Dot2(perm[perm[xi + 1] + yi], x - 1, y);
			double n01 = Dot2(perm[perm[xi] + yi + 1], x, y - 1);
			double n11 = Dot2(perm[perm[xi + 1] + yi + 1], x - 1, y - 1);
			return Lerp(v, Lerp(u, n00, n10), Lerp(u, n01, n11));
		}

		public double Evaluate(double x, double y, double z) {
			double fx = Math.Floor(x), fy = Math.Floor(y), fz = Math.Floor(z);
			int xi = (int)((long)fx & 255), yi = (int)((long)fy & 255), zi = (int)((long)fz & 255);
			x -= fx;
			y -= fy;
			z -= fz;
			double u = Fade(x), v = Fade(y), w = Fade(z);
			int a = perm[xi] + yi, b = perm[xi + 1] + yi;
			int aa = perm[a] + zi, ab = perm[a + 1] + zi, ba = perm[b] + zi, bb = perm[b + 1] + zi;
			double x0 = Lerp(u, Dot3(perm[aa], x, y, z), Dot3(perm[ba], x - 1, y, z));
			double x1 = Lerp(u, Dot3(perm[ab], x, y - 1, z), Dot3(perm[bb], x - 1, y - 1, z));
			double x2 = Lerp(u, Dot3(perm[aa + 1], x, y, z - 1), Dot3(perm[ba + 1], x - 1, y, z - 1));
			double x3 = Lerp(u, Dot3(perm[ab + 1], x, y - 1, z - 1), Dot3(perm[bb + 1], x - 1, y - 1, z - 1));
			return Lerp(w, Lerp(v, x0, x1), Lerp(v, x2, x3));
		}

		private static double Fade(double t) {
			return t * t * t * (t * (t * 6 - 15) + 10);
		}

		private static double Lerp(double t, double a, double b) {
			return a + t * (b - a);
		}

		private static double Dot2(int hash, double x, double y) {
			int g = (hash & 7) * 2;
			return grad2[g] * x + grad2[g + 1] * y;
		}

		private static double Dot3(int hash, double x, double y, double z) {
			int g = (hash % 12) * 3;
			return grad3[g] * x + grad3[g + 1] * y + grad3[g + 2] * z;
		}
	}
}
