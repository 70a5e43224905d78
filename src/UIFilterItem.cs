/*
 * Lets the player choose level, rank and quality filters for selling items. Clicking one of the
 * three top buttons sets tagKind and fills the scroll list with that filter's options; clicking an
 * option stores its index in selectFilter, clears tagKind and relabels the buttons. Submit hands
 * the selections to the Item singleton, asks it to update the filtered sell list and closes.
 */
using UnityEngine;


public class UIFilterItem : UIController {

	#region Interact.
	public UIScrollController scrollController_Filter;
	
	public ButtonController btn_Level;
	public ButtonController btn_Rank;
	public ButtonController btn_Quality;

	public ButtonController[,] filterItem;
	#endregion

	private FilterTag			tagKind; 
	/// <summary>
	/// One option index per filter at slot tag value − 1, so the three tags must have values 1–3;
	/// zeros after Reset show each filter's option 0.
	/// </summary>
	private uint[]				selectFilter	= new uint[3];
	
	
	protected override void OnLoadComplete()
	{
		scrollController_Filter.OnInitializeEnd	= ScrollConutroller_Filter_OnInit;
		scrollController_Filter.OnItemUpdate	= ScrollConutroller_Filter_OnUpdate;
		scrollController_Filter.Initialize();

		btn_Level.index		= (uint)FilterTag.Level;
		btn_Rank.index		= (uint)FilterTag.Rank;
		btn_Quality.index	= (uint)FilterTag.Quality;
	}

	private void ScrollConutroller_Filter_OnInit(GameObject[,] item)
	{
		filterItem	= new ButtonController[item.GetLength(0), item.GetLength(1)];

		for(int line = 0; line < item.GetLength(0); ++line)
		{
			for(int i = 0; i < item.GetLength(1); ++i)
			{
				filterItem[line, i]	= item[line, i].transform.FindChild("Item").GetComponent<ButtonController>();
			}
		}
	}

	private bool ScrollConutroller_Filter_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		// Nothing is listed while no filter tag is open.
		if(FilterTag.None == tagKind) return false;
		if(0 > dataIndex)	return false;
		if(dataIndex >= GetNowNeedCount(tagKind)) return false;

		// Set Content.
		filterItem[lineIndex, itemIndex].index						= (uint)dataIndex;
		filterItem[lineIndex, itemIndex].label_Caption.text			= GetNowLabelText(tagKind, dataIndex);

		return true;
	}
	

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		Reset();

		UpdateUI(true);

		base.OnOpenUI(callByPrevius, paramList);
	}

	public void UpdateUI(bool init = false)
	{
		if(init)
		{
			scrollController_Filter.UpdateTo(0, 0);
		}
		else
		{
			scrollController_Filter.Refresh();
		}

		UpdateFilterLabel();
	}

	private int GetNowNeedCount(FilterTag kind)
	{
		switch(kind)
		{
			case FilterTag.Level:
				// 10 % 10 is 0, so Min gives 0 and the level filter has 10 + 0 + 1 = 11 options:
				// index 0 and ten 30-level ranges.
				return 10 + Mathf.Min(1, 10%10) + 1;
				
			case FilterTag.Rank:
				return 6;
				
			case FilterTag.Quality:
				return 6;
				
			default:
				return 0;
		}	
	}

	private string GetNowLabelText(FilterTag kind, int index)
	{
		switch(kind)
		{
			case FilterTag.Level:

				if(0 == index)
				{
					return Text.Get(52770);
				}

				// Range n spans 30n − 30 to 30n, with the start raised to 1 and the end capped at
				// 300: index 1 gives 1–30, index 10 gives 270–300.
				string First =  (index * 30 - 30 <= 0 ) ? "1" : (index * 30 - 30).ToString();
				string Last = (index * 30 > 300 ) ? "300" : (index * 30).ToString();

				return string.Format(Text.Get(52771)
				             ,
				            First
				            ,
				            Last
				            );
				
			case FilterTag.Rank:

				// Options 1–5 are coloured white, green, blue, purple and yellow; any other index
				// falls through to an empty string.
				switch(index)
				{
					case 0: return Text.Get(52770);
					case 1: return Text.ColorText(Text.Get(52776), Text.white);
					case 2: return Text.ColorText(Text.Get(52777), Text.green);
					case 3: return Text.ColorText(Text.Get(52778), Text.blue);
					case 4: return Text.ColorText(Text.Get(52779), Text.purple);
					case 5: return Text.ColorText(Text.Get(52780), Text.yellow);
				}

				break;
				
			case FilterTag.Quality:


				switch(index)
				{
					case 0: return Text.Get(52770);
					case 1: return Text.ColorText(Text.Get(176), Text.white);
					case 2: return Text.ColorText(Text.Get(177), Text.green);
					case 3: return Text.ColorText(Text.Get(178), Text.blue);
					case 4: return Text.ColorText(Text.Get(179), Text.purple);
					case 5: return Text.ColorText(Text.Get(180), Text.yellow);
				}

				break;
		}

		return string.Empty;
	}

	public void UpdateFilterLabel()
	{
		btn_Level.label_Caption.text		= GetNowLabelText(FilterTag.Level, (int)selectFilter[(int)FilterTag.Level - 1]);
		btn_Rank.label_Caption.text			= GetNowLabelText(FilterTag.Rank, (int)selectFilter[(int)FilterTag.Rank - 1]);
		btn_Quality.label_Caption.text		= GetNowLabelText(FilterTag.Quality, (int)selectFilter[(int)FilterTag.Quality - 1]);
	}

	public void Tag_OnClick(uint index)
	{
		tagKind = (FilterTag)index;
		UpdateUI(true);	
	}

	public void SubTag_OnClick(uint index)
	{
		if(FilterTag.None == tagKind) return;

		// The choice is stored under the open tag, which is then closed so the option list is
		// empty on the next redraw.
		selectFilter[(int)tagKind - 1]	= index;
		tagKind							= FilterTag.None;

		UpdateUI();
	}
	
	private void Reset()
	{
		tagKind						= FilterTag.None;
		// Each open starts from a new zeroed array, dropping earlier choices.
		selectFilter				= new uint[3];
	}


	
	public void Submit_OnClick()
	{
		// The array itself is handed over; Reset on the next open builds a new one, so later
		// choices do not alter it.
		Singleton<Item>.Inst.FilterSellItem	= selectFilter;
		Singleton<Item>.Inst.UpdateFilterSell();

		UIs.CloseUI<UIFilterItem>();
	}


	
	public void Close_OnClick()
	{
		UIs.CloseUI<UIFilterItem>();
	}
	
	protected override bool OnCloseUI(params object[] paramList)
	{
		return base.OnCloseUI(paramList);
	}

}
