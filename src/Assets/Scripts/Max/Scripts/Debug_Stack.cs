/*
 * Builds a debug bar list from a Prizes pool. Each prize item gets one child, sized by its amount
 * and tinted by resource type, and a small pointer marker is placed on one child after the frame
 * ends. Init_Stack replaces all existing children, Clear_Stack also empties the pool's item list,
 * and Remove_First_Child removes only the first bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Population.MaxScripts.Scripts.Classes;

public class Debug_Stack : MonoBehaviour
{
	public Prizes PoolPrizes;
	public GameObject fab;
	public GameObject fab_pointer;
	public Color col_coin, col_gem, col_roll, col_last_small;

	public void Init_Stack(Prizes _prizes) {
		Clear_Childs();
		PoolPrizes = _prizes;
		foreach (var item in PoolPrizes.Items) {
			Init_Item(item);
		}
		if (PoolPrizes.Items.Count > 0) StartCoroutine(Init_Pointer());
	}

	public void Clear_Stack() {
        PoolPrizes.Items.Clear();
		Clear_Childs();
	}

	/// <summary>
	/// Bar height equals the prize Amount in layout units, so an amount of 50 gives a 50-unit bar.
	/// Resource types other than the three listed keep the prefab's color.
	/// </summary>
	void Init_Item(PopulationPrizeItem _item) {
		var Clone = Instantiate(fab);
		var Rect = Clone.GetComponent<RectTransform>();
        Rect.parent = this.transform;
		Rect.anchoredPosition3D = Vector3.zero;
		Rect.localScale = Vector3.one;
		Rect.GetComponent<LayoutElement>().preferredHeight = _item.Amount;
		switch (_item.ResourceType)
		{
			case PopulationResourceType.Coins:
				Rect.GetComponent<Image>().color = col_coin;
				break;
			case PopulationResourceType.Gems:
				Rect.GetComponent<Image>().color = col_gem;
				break;
			case PopulationResourceType.Rolls:
				Rect.GetComponent<Image>().color = col_roll;
				break;
		}
	}

	IEnumerator Init_Pointer() // wait one frame to paing smooth
	{
		yield return new WaitForEndOfFrame();

		// The pointer goes on child Items.Count - SmallPrizesCount; for example, 5 items with 2
		// small prizes marks child 3. It is drawn as a 6 by 2 block 6 units to that child's left.
		if (PoolPrizes.SmallPrizesCount > 0)
		{
			var Clone = Instantiate(fab_pointer);
			var Rect = Clone.GetComponent<RectTransform>();
			Clone.transform.parent = transform.GetChild(PoolPrizes.Items.Count - PoolPrizes.SmallPrizesCount);
			Rect.anchoredPosition3D = Vector3.zero;
			Rect.anchoredPosition = Vector2.right * -6;
			Rect.sizeDelta = new Vector2(6, 2);
			Rect.localScale = Vector3.one;
		}
	}

    /// <summary>
    /// Children are gathered before any Destroy call, so the destroy loop works from a fixed list
    /// rather than the live hierarchy. Destroy itself takes effect at the end of the frame.
    /// </summary>
    void Clear_Childs() {
        var temp = new GameObject[transform.childCount];
        for (int i = 0; i < temp.Length;i++ )
        {
			temp[i] = transform.GetChild(i).gameObject;
        }
        for (int i = 0; i < temp.Length; i++)
        {
			Object.Destroy(temp[i]);
        }
    }

	/// <summary>
	/// Destroy is deferred, so childCount stays the same until the end of the frame.
	/// </summary>
	public void Remove_First_Child() {
		if (transform.childCount > 0)
		{
			Object.Destroy(transform.GetChild(0).gameObject);
		}
	}
}
