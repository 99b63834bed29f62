/// <summary>
/// Plain data holder for one union notice's title, content, union id, icon name and type code,
/// filled by constructor or by fields.
/// </summary>
public class UnionNotice
{
	public string title;
	public string content;
	public long unionId;
	public string iconName;
	public int type;

	public UnionNotice (string title,string content,long unionId,string iconName,int type)
	{
		this.title = title;
		this.content = content;
		this.unionId = unionId;
		this.iconName = iconName;
		this.type = type;
	}

	public UnionNotice ()
	{
	}
}
