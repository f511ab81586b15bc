// The registration screen's verification-code helper; Register only declares a field of this type.
public class IdentifyCode
{
}
