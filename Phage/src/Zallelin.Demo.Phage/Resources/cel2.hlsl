row_major float4x4 worldViewProjection : register(c0);

struct VS_OUTPUT
{
	float4 position : POSITION;
	float4 color : COLOR0;
};

VS_OUTPUT vs_main(float3 position : POSITION, float3 normal : NORMAL, float4 color : COLOR0)
{
	VS_OUTPUT output;
	output.position = mul(float4(position, 1), worldViewProjection);
	float light = dot(normal, normalize(float3(0.3, -0.5, 0.8)));
	output.color = color * (0.5 + 0.5 * step(0.3, light));
	return output;
}
