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

			// Weak, kept through finalization, so that a dropped value is collected and its
			// finalizer unregisters it; the finalizer thread shares the list under its lock.
			private LinkedList<WeakReference>	mList;
			private int						mHash;
			private HackProof				mSeed;

			public void	Register(HackProof	iValue)
			{
				lock(mList)
				{
					mList.AddLast(new WeakReference(iValue, true));
					UpdateHash();
				}
			}
			public void	Unregister(HackProof	iValue)
			{
				lock(mList)
				{
					for(LinkedListNode<WeakReference>	aNode	= mList.First; aNode != null; aNode = aNode.Next)
					{
						if(aNode.Value.Target == iValue)
						{
							mList.Remove(aNode);
							break;
						}
					}
					UpdateHash();
				}
			}

			public void	UpdateHash()
			{
				lock(mList)
				{
					mHash	= ComputeHash();
				}
			}

			public bool	Validate()
			{
				lock(mList)
				{
					return	(mHash == ComputeHash());
				}
			}

			private void	Initialize()
			{
				// Created before the seed value below, whose constructor registers itself into
				// this list.
				mList	= new LinkedList<WeakReference>();
				// Random value in [2^30-1, int.MaxValue), so the hash always includes a value not
				// known in advance; held, so that it stays in the list.
				mSeed	= new HackProofInt(UnityEngine.Random.Range((1 << 30) - 1, int.MaxValue));
				mHash	= 0;
			}

			private int	ComputeHash()
			{
				int	aTmp	= 65599;

				foreach(WeakReference	aReference	in mList)
				{
					HackProof	aHackProof	= aReference.Target as HackProof;
					if(aHackProof == null)
					{
						continue;
					}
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
