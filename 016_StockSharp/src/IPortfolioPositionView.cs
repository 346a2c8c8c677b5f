/// <summary>
/// A row of the portfolio grid.
/// </summary>
interface IPortfolioPositionView
{
}
