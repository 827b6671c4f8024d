// Stand-in for the I2.Loc namespace (I2 Localization asset, not available outside Unity): src imports it and uses none of its types.
namespace I2.Loc
{
}
