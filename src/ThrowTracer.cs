// A thrown object's flight: the parabolic lob as it is.
public class ThrowTracer : ParabolicTracer
{
}
