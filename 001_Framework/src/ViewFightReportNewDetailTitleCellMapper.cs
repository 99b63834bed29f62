/// <summary>
/// Declares a data-bind view that adds no members of its own.
/// </summary>
public class ViewFightReportNewDetailTitleCellMapper : UIViewDataBind
{
}
