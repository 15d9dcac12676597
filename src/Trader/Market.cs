/*
 * Another Building subclass, with no members of its own here.
 */
namespace Trader
{
  public class Market : Building
  {
  }
}
