row_major float4x4 worldViewProjection : register(c0);
row_major float4x4 spin : register(c4);
sampler2D lifeTable : register(s0);

struct VS_OUTPUT
{
	float4 position : POSITION;
	float4 color : COLOR0;
};

VS_OUTPUT vs_main(float3 position : POSITION, float3 normal : NORMAL, float4 color : COLOR0)
{
	VS_OUTPUT output;
	float2 cell = floor(position.xy + 0.5);
	float rot = tex2Dlod(lifeTable, float4((cell + float2(32.5, 0.5)) / 64, 0, 0)).a;
	float s, c;
	sincos(rot, s, c);
	float3 local = position - float3(cell, 0);
	local = float3(local.x, c * local.y - s * local.z, s * local.y + c * local.z);
	output.position = mul(float4(float3(cell, 0) + local, 1), worldViewProjection);
	output.color = color * (0.75 + 0.25 * mul(float4(normal, 0), spin).z);
	return output;
}
