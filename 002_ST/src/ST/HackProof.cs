using System;
using System.Security;
using System.Collections.Generic;
using UnityEngine;

namespace ST
{
	/// <summary>
	/// Base for tamper-checked values. One hash covers the decoded bytes of every live instance,
	/// and a checked read throws if memory no longer matches it.
	/// </summary>
	public abstract class HackProof
	{
		private class Manager
		{
			private static Manager	sInstance	= null;
			public static Manager	GetInstance()
			{
				if(sInstance == null)
				{
					// sInstance is set before Initialize, whose HackProofInt calls GetInstance
					// again and must get this object instead of recursing.
					sInstance	= new Manager();
					sInstance.Initialize();
				}

				return	sInstance;
			}

			private LinkedList<HackProof>	mList;
			private int						mHash;

			public void	Register(HackProof	iValue)
			{
				mList.AddLast(iValue);
				UpdateHash();
			}
			public void	Unregister(HackProof	iValue)
			{
				mList.Remove(iValue);
				UpdateHash();
			}

			public void	UpdateHash()
			{
				mHash	= ComputeHash();
			}

			public bool	Validate()
			{
				return	(mHash == ComputeHash());
			}

			private void	Initialize()
			{
				// Created before the seed value below, whose constructor registers itself into
				// this list.
				mList	= new LinkedList<HackProof>();
				// Random value in [2^30-1, int.MaxValue), so the hash always includes a value not
				// known in advance.
				new HackProofInt(UnityEngine.Random.Range((1 << 30) - 1, int.MaxValue));
				mHash	= 0;
			}

			private int	ComputeHash()
			{
				int	aTmp	= 65599;

				foreach(HackProof	aHackProof	in mList)
				{
					byte[]	aBytes	= aHackProof.GetBytes();
					foreach(byte	aByte	in aBytes)
					{
						// Same as aByte + aTmp * 65599, wrapping on overflow. List order and byte
						// order both change the result.
						aTmp	= aByte + (aTmp << 6) + (aTmp << 16) - aTmp;
					}
				}

				return	aTmp;
			}
		}

		protected abstract byte[]	GetBytes();

		public HackProof()
		{
			HackProof.Manager.GetInstance().Register(this);
		}
		~HackProof()
		{
			HackProof.Manager.GetInstance().Unregister(this);
		}
		protected void	CheckValid()
		{
			if(!(HackProof.Manager.GetInstance().Validate()))
			{
				throw new System.Security.SecurityException("unexpected value change detected");
			}
		}

		/// <summary>
		/// Every setter must call this, or the next checked read throws.
		/// </summary>
		protected void	UpdateHash()
		{
			HackProof.Manager.GetInstance().UpdateHash();
		}
	}
}
