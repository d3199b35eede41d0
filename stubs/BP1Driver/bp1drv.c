/*
 * Stand-in for Thorlabs' BP1 beam profiler driver (BP1_Drv_32.dll, a native device driver), which
 * ChameleonGui's BeamProfilerControl calls through DllImport. The driver and the instrument can't
 * be had here: this stand-in acts as a profiler that is not attached. Every call fails (returns -1)
 * and a scan has no points. Only the functions the control calls. BP1Driver.csproj builds it with
 * gcc into BP1_Drv_32.dll (an ELF shared library under that name, which Mono's DllImport loads).
 */
#include <stdbool.h>

int BP1_StartScan(void *instrumentHandle)
{
	return -1;
}

int BP1_StopScan(void *instrumentHandle)
{
	return -1;
}

int BP1_ReadScan(void *instrumentHandle, bool block, double *x_data, double *y_data, double *x_pos,
                 double *y_pos, int *points, double *pwr)
{
	*points = 0;
	*pwr = 0;
	return -1;
}

int BP1_GaussianFit(void *instrumentHandle, double *scan_data, double *position_data, int points,
                    double *amplitude, double *centroid, double *sigma)
{
	return -1;
}
