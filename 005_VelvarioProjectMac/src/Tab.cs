/*
 * Settings tabs, from general settings to risk management, numbered 0 to 4.
 */
namespace Velvario.ProjectMac
{
public enum Tab
{
GENERAL_SETTINGS,
PROJECT_INFO,
SCHEDULE,
ADVANCED,
RISK_MANAGEMENT
}
}
