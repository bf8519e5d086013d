/*
 * Supplies PlayerTransformation, through its constructor, with an IJavaExecutable before each
 * process launch.
 */
namespace Elnerex.Services.Transformation {
	public interface IJavaExecutableFactory{
		IJavaExecutable Factory();
	}
}
