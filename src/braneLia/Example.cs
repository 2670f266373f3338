/*
 * Declares an empty public class with no members in the braneLia namespace.
 */
namespace braneLia {
    public class Example {
    }
}
