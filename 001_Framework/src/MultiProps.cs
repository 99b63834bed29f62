/// <summary>
/// An item of the player's bag together with its config row (Item), as the prop lists show them.
/// </summary>
public class MultiProps
{
    public Item fixedItem;
    public GameItem gameItem;

    public MultiProps(Item fixedItem, GameItem gameItem)
    {
        this.fixedItem = fixedItem;
        this.gameItem = gameItem;
    }
}
