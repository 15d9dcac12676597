using UnityEngine;

/// <summary>
/// Keypad for choosing how many units of a good to buy or sell. The amount is always kept between 0
/// and the maximum allowed for the mode.
/// </summary>
public class Calculator : MonoBehaviour, IDialog
{
	/// <summary>
	/// The buttons used in this calculator.
	/// </summary>
	public Button[] buttons;

	/// <summary>
	/// The image of the good we are going to trade with.
	/// </summary>
	public Sprite product;

	/// <summary>
	/// Text elements, like totalPrice, totalWeight, amountStr(the string showing what the player put in)
	/// </summary>
	public SpriteText[] texts;

	/// <summary>
	/// The controller.
	/// </summary>
	protected TraderGame ctrl;

	/// <summary>
	/// The mode.
	/// </summary>
	protected CalculatorMode mode;

	/// <summary>
	/// The product.
	/// </summary>
	protected Goods productId;

	/// <summary>
	/// The max amount.
	/// </summary>
	protected int maxAmount;


	/// <summary>
	/// The weight.
	/// </summary>
	protected int weight;

	/// <summary>
	/// The price.
	/// </summary>
	protected int price;

	/// <summary>
	/// The amount the player wants to buy/sell.
	/// </summary>
	protected int amount;

	/// <summary>
	/// The total weight the player wants to transfer.
	/// </summary>
	protected int totalWeight;

	/// <summary>
	/// The total price the player wants to transfer.
	/// </summary>
	protected int totalPrice;

	/// <summary>
	/// The amount string, which contains all the digits, what the player puts in.
	/// </summary>
	protected string amountStr;

	public void Initialize(IDialogController ctrl)
	{
		this.ctrl = ctrl as TraderGame;
		gameObject.SetActiveRecursively(false);
	}

	public void Setup(Goods good, CalculatorMode mode)
	{
		this.mode = mode;
		productId = good;
		product.ChangeFrame((int)good);

		// In buy mode the limit and price come from the buy side; in sell mode, from the sell
		// side. Weight is the same for both.
		if (mode == CalculatorMode.Buy)
		{
			maxAmount = TraderManager.Instance.GetMaxBuy(productId);
			price = TraderManager.Instance.GetPrice(productId);
		}
		else
		{
			maxAmount = TraderManager.Instance.GetMaxSell(productId);
			price = TraderManager.Instance.GetSellPrice(productId);
		}
		weight = TraderManager.Instance.GetWeight(productId);
		amount = 0;
		totalWeight = 0;
		totalPrice = 0;
		// The display starts at "0". The first digit replaces it, because UpdateAmount reformats
		// the parsed number.
		amountStr = "0";
	}

	/// <summary>
	/// Updates the GUI elements with the latest data.
	/// </summary>
	public void GUIUpdate()
	{
		texts[(int)CalculatorText.Amount].Text = amountStr;
        texts[(int)CalculatorText.Price].Text = totalPrice.ToString();
		texts[(int)CalculatorText.Weight].Text = string.Format(Localization.current["M_XKg"], totalWeight);
	}
	
	/// <summary>
	/// Activate this popup: setting it appear
	/// </summary>
	public void Activate()
	{
	}

	/// <summary>
	/// Deactivate this popup: setting it dissapear
	/// </summary>
	public void Deactivate()
	{
	}

	/// <summary>
	/// Starts the show animation. In this case: just show it.
	/// </summary>
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		ctrl.EnableBackround(true);
		ctrl.EnableTilebar(true);

        product.ChangeFrame((int)productId);
        
        GUIUpdate();
	}

	/// <summary>
	/// Hides this popup.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
		ctrl.OnDialogBecameInvisible(this);
	}

	/// <summary>
	/// Gets a value indicating whether this instance is popup.
	/// </summary>
	/// <returns><c>true</c> if this instance is popup; otherwise, <c>false</c>.</returns>
	public bool IsPopup()
	{
		return true;
	}

	/// <summary>
	/// Actions if the player entars the store: not used here.
	/// </summary>
	public void OnLeave()
	{
	}

	/// <summary>
	/// Actions on changing the place: not used.
	/// </summary>
	public void OnPlaceChange()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
	}

	/// <summary>
	/// Actions on pressing the escape key.
	/// </summary>
	public void OnEscapeKeyDown()
	{
		ctrl.SetDialog((int)GameDialogs.Market);
	}

	/// <summary>
	/// Button Pressed: the digit specified, to change the amount to trade with.
	/// </summary>
	/// <param name="source">The Button Object.</param>
	public void Button_Digit(Button source)
	{
		// Each digit button's object name is its digit, and the digit is appended to the current
		// text.
		string newAmount = amountStr + source.gameObject.name;
		int tmp = 0;
		// If parsing fails, for example when the number gets too long for an int, tmp ends up 0
		// and the amount resets.
		int.TryParse(newAmount, out tmp);
		UpdateAmount(tmp);
	}

	/// <summary>
	/// Updates the amount.
	/// </summary>
	/// <param name="am">The amount to put the string in.</param>
	public void UpdateAmount(int am)
	{
		// Typed or added amounts over the limit snap to maxAmount, and minus never goes below 0. With
		// maxAmount 12, typing 1 then 5 gives 12.
		if (am > maxAmount)
			am = maxAmount;
		else if (am < 0)
			am = 0;
		amount = am;
		amountStr = amount.ToString();
		// Totals are plain products. For example, 12 units at weight 3 and price 7 give 36 kg and
		// 140.
		totalWeight = amount * weight;
		totalPrice = amount * price;
		GUIUpdate();
	}

	/// <summary>
	/// Button pressed: Adding amount.
	/// </summary>
	/// <param name="source">The Button object.</param>
	public void Button_Plus(Button source)
	{
		UpdateAmount(amount + 1);
	}

	/// <summary>
	/// Button pressed: Subtracting amount.
	/// </summary>
	/// <param name="source">The Button Object.</param>
	public void Button_Minus(Button source)
	{
		UpdateAmount(amount - 1);
	}

	/// <summary>
	/// Button Pressed: Clearing amount.
	/// </summary>
	/// <param name="source">The Button object.</param>
	public void Button_Clear(Button source)
	{
		UpdateAmount(0);
	}

	/// <summary>
	/// Button Pressed: Maximum amount.
	/// </summary>
	/// <param name="source">The Button object.</param>
	public void Button_Max(Button source)
	{
		UpdateAmount(maxAmount);
	}

	/// <summary>
	/// Button pressed: Go through with the buying/selling.
	/// </summary>
	/// <param name="source">The Button object.</param>
	public void Button_Ok(Button source)
	{
		// An amount of 0 just returns to the trade screen without any transaction.
		if (amount > 0)
		{
			if (mode == CalculatorMode.Buy)
			{
				var buymsg = TraderManager.Instance.BuyGoods(productId, amount);
				// If the place runs out of stock, the no-goods popup is shown instead of returning
				// to trading.
				if (buymsg == BuyItemMessage.NotEnoughGoodsInPlace)
				{
					ctrl.GetDialog<NoGoodsPopup>(GameDialogs.NoGoodsPopup).Setup(productId, amount);
					ctrl.SetDialog((int)GameDialogs.NoGoodsPopup);
					return;
				}
			}
			else
			{
				TraderManager.Instance.SellGoods(productId, amount);
			}
		}
		ctrl.SetDialog((int)GameDialogs.Market);
	}

	/// <summary>
	/// Button pressed: back to Trade dialog.
	/// </summary>
	/// <param name="source">The Button object.</param>
	public void Button_Back(Button source)
	{
		ctrl.SetDialog((int)GameDialogs.Market);
	}
}
