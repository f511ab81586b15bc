/// <summary>
/// Pairs an integer value with a length; both are public and unchecked.
/// </summary>
class BitString {
    public int len;
    public int val;
}
