// Shared by TimeHelper and TimeHelperReal, which implement it without override.
public interface TimeHelperBase
{
	float GetElapsedTime();
}
