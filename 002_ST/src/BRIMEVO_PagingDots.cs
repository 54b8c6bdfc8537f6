/*
 * Lays out a row of switch dots, one per page, centered on this object, and marks the current one
 * on.
 */
using UnityEngine;

public class BRIMEVO_PagingDots : MonoBehaviour
{
	public string UIName;
	public float DotSpan;

	private BRIMEVO_Switch[] mDots;
	private int mIndex;

	public void SetUp(int iCount)
	{
		if (mDots != null)
		{
			foreach (BRIMEVO_Switch dot in mDots)
			{
				if (dot != null)
				{
					Destroy(dot.gameObject);
				}
			}
		}
		mDots = null;
		mIndex = -1;

		if (iCount == 0)
		{
			return;
		}

		mDots = new BRIMEVO_Switch[iCount];

		ST_UIManager manager = ST_UIManager.GetInstance();

		// Centers the row: 3 dots with span 20 start at -20 and sit at -20, 0 and 20.
		float start = -(DotSpan * (iCount - 1) * 0.5f);
		for (int i = 0 ; i < iCount ; i ++)
		{
			mDots[i] = manager.Create<BRIMEVO_Switch>(UIName, transform);
			mDots[i].transform.localPosition = Vector3.right * (start + DotSpan * i);
		}

		SetIndex(mIndex ++);
	}

	public void SetIndex(int iIndex)
	{
		if (mDots == null)
		{
			return;
		}

		if (iIndex == mIndex)
		{
			return;
		}
		mIndex = iIndex;
		
		// An index out of range hides all dots; a valid one shows them all and turns on only that
		// dot.
		if (mIndex < 0 || mIndex >= mDots.Length)
		{
			for (int i = 0 ; i < mDots.Length ; i ++)
			{
				mDots[i].gameObject.SetActive(false);
			}
		}
		else
		{
			for (int i = 0 ; i < mDots.Length ; i ++)
			{
				mDots[i].gameObject.SetActive(true);
				mDots[i].SetValue(i == mIndex);
			}
		}
	}

	private void Awake()
	{
		mDots = null;
		mIndex = -1;
	}
}
