/// <summary>
/// A bag item with its config row, as the bag lists sort and show them.
/// </summary>
public class BackpackInnerItem
{
    public Item item;
    public GameItem gameItem;

    public BackpackInnerItem(Item item, GameItem gameItem)
    {
        this.item = item;
        this.gameItem = gameItem;
    }
}
