/*
 * Carries a nullable user id paired with a gesture string, and nothing else.
 */
namespace CYVIVO.Common.PasswordEnhancement
{
    public class UserGestureDTO
    {
        public double? UserId { get; set; }
        public string Gesture { get; set; }
    }
}
