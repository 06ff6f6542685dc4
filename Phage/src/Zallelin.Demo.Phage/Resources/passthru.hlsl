row_major float4x4 worldViewProjection : register(c0);

struct VS_OUTPUT
{
	float4 position : POSITION;
	float4 color : COLOR0;
};

VS_OUTPUT vs_main(float3 position : POSITION, float4 color : COLOR0)
{
	VS_OUTPUT output;
	output.position = mul(float4(position, 1), worldViewProjection);
	output.color = color;
	return output;
}
