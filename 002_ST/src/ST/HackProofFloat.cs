/*
 * Tamper-checked int and float holders: each registers with HackProof and refreshes its shared
 * hash on Set. Get throws SecurityException when a fresh hash of the live registered values no
 * longer matches, while GetUncheck skips that check. The int keeps only its value XOR a random
 * mask in memory.
 */
using System;
using System.Security;
using UnityEngine;

namespace ST
{
	public class HackProofInt
		:	HackProof
	{
		private int	mMask;
		private int	mValue;

		public HackProofInt()
			:	this(0)
		{
		}
		public HackProofInt(int	iValue)
			:	base()
		{
			// Range excludes its upper bound, so the mask is in [0, int.MaxValue); e.g. mask 5
			// stores 3 as 6, and 6 ^ 5 gives 3 back.
			mMask	= UnityEngine.Random.Range(0, int.MaxValue);
			mValue	= 0;

			Set(iValue);
		}
		public void	Set(int	iValue)
		{
			mValue	= iValue ^ mMask;
			UpdateHash();
		}

		public int	Get()
		{
			CheckValid();

			return	GetUncheck();
		}
		public int	GetUncheck()
		{
			return	mValue ^ mMask;
		}

		protected	override byte[]	GetBytes()
		{
			return	System.BitConverter.GetBytes(GetUncheck());
		}

		public static implicit operator int(HackProofInt	iValue)
		{
			return	iValue.Get();
		}
	}
	public class HackProofFloat
		:	HackProof
	{
		private float	mValue;

		public HackProofFloat()
			:	this(0.0f)
		{
		}
		public HackProofFloat(float	iValue)
			:	base()
		{
			mValue	= 0.0f;

			Set(iValue);
		}
		public void	Set(float	iValue)
		{
			mValue	= iValue;
			UpdateHash();
		}

		public float	Get()
		{
			CheckValid();

			return	GetUncheck();
		}
		public float	GetUncheck()
		{
			return	mValue;
		}

		protected	override byte[]	GetBytes()
		{
			return	System.BitConverter.GetBytes(GetUncheck());
		}

		public static implicit operator float(HackProofFloat	iValue)
		{
			return	iValue.Get();
		}
	}
}
