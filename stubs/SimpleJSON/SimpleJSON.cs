// Stand-in for the SimpleJSON namespace (SimpleJSON script, not available as a package): src imports it and uses none of its types.
namespace SimpleJSON
{
}
